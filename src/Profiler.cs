/*
 * Lazily creates one shared Profiler on first access to Instance, holding a PerfCounter built by
 * the private constructor.
 */
using UnityEngine;

public class Profiler
{

    public PerfCounter Counter;
    private Profiler()
    {
        Counter = new PerfCounter();
    }
    private static Profiler instance;
    public static Profiler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Profiler();
            }
            return instance;
        }
    }


}
