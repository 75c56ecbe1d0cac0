using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Sets and reads serialized private fields, as the inspector would (in the class or a base class).
static class Fields
{
	public static void Set(object o, string name, object value) { Inspector.Field(o, name).SetValue(o, value); }
	public static object Get(object o, string name) { return Inspector.Field(o, name).GetValue(o); }
}
