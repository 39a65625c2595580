// Stands in for the MethodTimer.Fody add-in's attribute (MethodTimer.TimeAttribute), which is not served
// here. Without the Fody weaver no timing code is woven in: the attribute only marks.
using System;

namespace MethodTimer
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Assembly)]
  public sealed class TimeAttribute : Attribute
  {
  }
}
