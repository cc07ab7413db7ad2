/*
 * Adds four caller-set tracking properties to BackgroundWorker; the class itself never reads or
 * updates them.
 */
using System;
using System.ComponentModel;

namespace BenchmarkBuilder.Controls
{
  class ExtendedBackgroundWorker : System.ComponentModel.BackgroundWorker
  {
    public bool IsCancelled { get; set; }
    public int Index { get; set; }
    public bool IsCompleted { get; set; }
    public DateTime StartTime { get; set; }
  }
}
