/*
 * Checks the performance counters. The static constructor shows that unregistering removes the
 * category, then registers and creates the counters once for both tests. Read follows a GCHandle
 * kept in the publisher at a byte offset and reads the raw value through a fresh read-only
 * counter. Tests compare against earlier values because the counters persist.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class PerformanceTests
{
  private static readonly bool s_unregistered;

  // Unregisters before any counter is used (Mono keeps a used category), then starts as the program does.
  static PerformanceTests()
  {
    Module1.RegisterPerformanceCounters();
    Module1.UnregisterPerformanceCounters();
    s_unregistered = !PerformanceCounterCategory.Exists(Module1.PerformanceCategory);
    Module1.RegisterPerformanceCounters();
    Module1.CreatePerformanceCounters();
  }

  /// <summary>The publisher's counter at the offset, read back through a read-only counter.</summary>
  internal static long Read(int offset)
  {
    var c = (PerformanceCounter)GCHandle.FromIntPtr((IntPtr)(*(int*)((byte*)Module1.GetPerformancePublisher() + offset))).Target;
    return new PerformanceCounter(c.CategoryName, c.CounterName, c.InstanceName, true).RawValue;
  }

  /// <summary>
  /// Each start adds one to offsets 4 and 28, and each stop adds one to offsets 8 and 32. The size
  /// call sets offset 12 to its value.
  /// </summary>
  private static long[] ReadAll() => new[] { Read(4), Read(28), Read(8), Read(32), Read(12) };

  [Fact]
  public void StartStopAndSizeCountInTheRegisteredCategory()
  {
    Assert.True(s_unregistered);
    long[] was = ReadAll();
    Module1.PublishPerformanceStart();
    Module1.PublishPerformanceStart();
    Module1.PublishPerformanceStop();
    Module1.PublishPerformanceSize(512);
    Assert.Equal(new[] { was[0] + 2, was[1] + 2, was[2] + 1, was[3] + 1, 512 }, ReadAll());
  }

  [Fact]
  public void NothingMovesWhileTheEnableByteIsClear()
  {
    byte* publisher = (byte*)Module1.GetPerformancePublisher();
    Assert.Equal(1, publisher[64]);
    long[] was = ReadAll();
    // With the byte at 64 cleared, every publish call is skipped. The size passed differs from the
    // current one so that a skipped call shows.
    publisher[64] = 0;
    Module1.PublishPerformanceStart();
    Module1.PublishPerformanceStop();
    Module1.PublishPerformanceSize((int)was[4] + 1);
    publisher[64] = 1;
    Assert.Equal(was, ReadAll());
  }
}
