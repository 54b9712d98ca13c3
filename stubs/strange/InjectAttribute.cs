// Stand-in for StrangeIoC (not available here): the [Inject] attribute, global like the library's.
using System;

/// <summary>Marks a property the injection binder fills; with a key, the binding made under that name.</summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class InjectAttribute : Attribute
{
    public InjectAttribute() { }
    public InjectAttribute(object name) { this.name = name; }
    public object name { get; private set; }
}
