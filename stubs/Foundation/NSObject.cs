// Stand-in for Apple's Foundation (iOS): NSObject and the registration attributes.
using System;

namespace ObjCRuntime
{
	public class NativeHandle
	{
	}
}

namespace Foundation
{
	/// <summary>The root object; a handle constructor exists as on iOS, where storyboards call it.</summary>
	public partial class NSObject : IDisposable
	{
		public NSObject() { }
		public NSObject(IntPtr handle) { Handle = handle; }

		public IntPtr Handle { get; protected set; }

		public virtual void Dispose() { }
	}

	/// <summary>Names a class for the runtime; UIApplication.Main and storyboards find classes by it.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute() { }
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, bool isWrapper) { Name = name; }
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string selector) { Selector = selector; }
		public string Selector { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class OutletAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : Attribute
	{
		public ActionAttribute() { }
		public ActionAttribute(string selector) { }
	}
}
