/*
 * Measure elapsed time with the Windows high-resolution counter through Kernel32. Start and Stop
 * record raw counter values, and Duration converts their difference to seconds per iteration using
 * the frequency read at construction.
 */
using System.Runtime.InteropServices;

using UnityEngine;

public class PerfCounter
{
    private long start;
    private long stop;
    private long frequency;

    [DllImport("Kernel32.dll")]
    private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

    [DllImport("Kernel32.dll")]
    private static extern bool QueryPerformanceFrequency(out long lpFrequency);

    public PerfCounter()
    {
        PerfCounter.QueryPerformanceFrequency(out frequency);
    }

    public void Start()
    {
        PerfCounter.QueryPerformanceCounter(out start);
    }

    public void Stop()
    {
        PerfCounter.QueryPerformanceCounter(out stop);
    }
	
	public void StopAndLog()
	{
		Stop();
		Log();
	}
	
	public void StopAndLog(int iterations)
	{
		Stop();
		Log(iterations);
	}

    public double Duration()
    {
        return Duration(1);
    }
	
	public double Duration(int iterations)
    {
        // Ticks divided by ticks-per-second times iterations; for example, 20,000,000 ticks at
        // 10,000,000 per second over 4 iterations gives 0.5.
        return (double)(stop - start) / (double)(frequency * iterations);
    }
	
	public void Log()
	{
		Log(1);
	}
	
	public void Log(int iterations)
	{
		WriteToLog(Duration(iterations));
	}

    private void WriteToLog(double val)
    {
        Debug.Log("duration = " + val);
    }
}
