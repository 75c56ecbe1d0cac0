using System;
using System.Reflection;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Sets and reads serialized private fields, as the inspector would (walks the base classes).
static class Fields
{
	static FieldInfo Field(object o, string name)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) return f;
		}
		throw new MissingFieldException(o.GetType().Name, name);
	}

	public static void Set(object o, string name, object value) { Field(o, name).SetValue(o, value); }
	public static object Get(object o, string name) { return Field(o, name).GetValue(o); }
}
