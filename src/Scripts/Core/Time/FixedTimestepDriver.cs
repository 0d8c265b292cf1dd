// The game's driver object: TimeManager's singleton, on which long-running work (the IAP wrapper's payouts) runs
// its coroutines. TimeManager derives from it.
public abstract class FixedTimestepDriver : SingletonSpawningMonoBehaviour<TimeManager>
{
}
