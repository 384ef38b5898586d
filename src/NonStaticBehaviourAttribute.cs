/*
 * Empty marker attribute, allowed once per class and inherited by subclasses.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
public class NonStaticBehaviourAttribute : Attribute
{
}
