/*
 * Fixed-length PointF storage behind GppPointInterface, sized at construction with a default of
 * two points. Reads through GetPoint or the indexer are range-checked, while writes go straight to
 * the array. Clone makes an independent copy of the points, and the nested enumerator walks the
 * same array by position.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Gpp
{
    class GppPointArray : GppPointInterface, ICloneable , IEnumerable
	{
        /// <summary>
        /// Its length is the point count; nothing resizes it after construction.
        /// </summary>
        private PointF[] _array;

        #region パブリック変数

        public class GppPointArrayEnumerator : IEnumerator
        {
            private GppPointArray _array;
            private int _position = -1;

            public GppPointArrayEnumerator(GppPointArray array)
            {
                _array = array;
            }

            public bool MoveNext()
            {
                // Advances only while a next index exists; for a three-point array the positions
                // visited are 0, 1 and 2.
                if (_position < _array.Count - 1)
                {
                    _position++;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public void Reset()
            {
                _position = -1;

            }

            public object Current
            {
                get
                {
                    // Reads the live array, so writes made during enumeration are visible.
                    return _array._array[_position];
                }
            }
        }
        #endregion

        #region パプリックメソッド

        public GppPointArray()
            : base()
		{
            _array = new PointF[2];
		}


        public GppPointArray(int NumberOfArray)
            : base()
        {
            _array = new PointF[NumberOfArray];
        }

        #endregion

        #region GppPointInterfaceにより実装
        public int Count
        {
            get
            {
                return _array.Length;
            }
        }

        public PointF this[int index]
        {
            get
            {
                return GetPoint(index);
            }
            set
            {
                // Unlike the getter, an out-of-range index here raises the array's
                // IndexOutOfRangeException.
                this._array[index] = value;
            }
        }

        public int NumberOfPoint()
        {
            return Count;
        }

        public PointF GetPoint(int index)
        {
            // Out-of-range indexes, negative ones included, yield PointF.Empty instead of
            // throwing.
            if(index >=0 && index < _array.Length )
            {
                return _array[index];
            }
            else
            {
                return PointF.Empty;
            }
        }

        public PointF[] ToArray()
        {
            // Returns the internal array itself, so writes into it change this object's points.
            return this._array;
        }

        public void Dispose()
        {
            this._array = null;
        }

        public object Clone()
        {
            GppPointArray Clone = MemberwiseClone() as GppPointArray;

            // MemberwiseClone would share the array reference, so a new array is allocated and
            // filled element by element.
            Clone._array = new PointF[this._array.Length];

            for(int i = 0 ; i < this._array.Length ; i++)
            {
                Clone._array[i] = this._array[i];
            }

            return Clone;
        }

        public GppPointArrayEnumerator GetEnumerator()
        {
            return new GppPointArrayEnumerator(this);
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new GppPointArrayEnumerator(this);
        }

  
        #endregion


	}

}
