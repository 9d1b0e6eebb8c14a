/*
 * A Task carrying a text label; the constructor throws ArgumentException for a null, empty or
 * whitespace label and does not start the task.
 */
using System;
using System.Threading.Tasks;

namespace item.FenriVo.Interop
{
  public class SchedulerTask: Task
  {
    public string Description { get; private set; }

    public SchedulerTask(Action action, string description): base(action)
    {
      if (string.IsNullOrWhiteSpace(description))
        throw new ArgumentException();

      Description = description;
    }
  }
}
