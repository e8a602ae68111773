using Xunit;

// テストは順に一つずつ：Mono の WinForms は別スレッドで同時にフォームを開くと止まったり落ちたりする
[assembly: CollectionBehavior(DisableTestParallelization = true)]
