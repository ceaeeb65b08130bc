/*
 * Class attribute that carries a name and a persistence flag and is inherited by subclasses; the
 * one-argument constructor leaves Persistent false.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : Attribute
{
	public readonly string Name;
	public readonly bool Persistent;

	public PrefabAttribute(string name) 
	{
		Name = name;
		Persistent = false;
	}
	
	public PrefabAttribute(string name, bool persistent) 
	{
		Name = name;
		Persistent = persistent;
	}
}
