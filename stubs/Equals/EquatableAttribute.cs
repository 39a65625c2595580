// Stands in for the Equals.Fody add-in's attribute (Equals.EquatableAttribute), which is not served
// here. Without the Fody weaver nothing generates Equals/GetHashCode: the attribute only marks.
using System;

namespace Equals
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
  public sealed class EquatableAttribute : Attribute
  {
  }
}
