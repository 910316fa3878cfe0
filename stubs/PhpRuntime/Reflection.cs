// Stand-in for the Phalanger runtime's PHP.Core.Reflection and PHP.Core.Binders: type and routine
// descriptors, and the call-site binder that calls a PHP method by name, with only what src/ calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PHP.Core.Reflection
{
	[Flags]
	public enum PhpMemberAttributes { None = 0, Public = 1, Static = 2 }

	/// <summary>The argless stub of a PHP routine: it peeks its arguments from the stack frame that the caller pushed.</summary>
	public delegate object RoutineDelegate(object instance, PhpStack stack);

	public class DTypeDesc
	{
		readonly Dictionary<string, RoutineDelegate> methods = new Dictionary<string, RoutineDelegate>(StringComparer.OrdinalIgnoreCase);

		public void AddMethod(string name, PhpMemberAttributes attributes, RoutineDelegate arglessStub) { methods[name] = arglessStub; }

		/// <summary>The method of that name (PHP names are case-insensitive), or null.</summary>
		public RoutineDelegate GetMethod(string name)
		{
			RoutineDelegate routine;
			return methods.TryGetValue(name, out routine) ? routine : null;
		}
	}

	public sealed class PhpTypeDesc : DTypeDesc
	{
		/// <summary>The type desc of a compiled PHP class, its methods filled by the class's __PopulateTypeDesc.</summary>
		public static PhpTypeDesc Create(RuntimeTypeHandle handle)
		{
			PhpTypeDesc desc = new PhpTypeDesc();
			Type.GetTypeFromHandle(handle).GetMethod("__PopulateTypeDesc", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { desc });
			return desc;
		}
	}

	public sealed class PhpRoutineDesc
	{
		public PhpRoutineDesc(PhpMemberAttributes attributes, RoutineDelegate arglessStub, bool hasArglessStub)
		{
			ArglessStub = arglessStub;
		}

		public RoutineDelegate ArglessStub { get; private set; }
	}

	public sealed class PurePhpFunction
	{
		public PurePhpFunction(PhpRoutineDesc routine, string name, MethodInfo argfull) { }
	}
}

namespace PHP.Core.Binders
{
	using PHP.Core.Reflection;

	public static class Binder
	{
		/// <summary>A binder for $target->name($args...) whose site is (target, context, args...).</summary>
		public static CallSiteBinder MethodCall(string methodName, int genericParamsCount, int paramsCount, DTypeDesc classContext, Type returnType)
		{
			return new PhpMethodCallBinder(methodName);
		}
	}

	public sealed class PhpMethodCallBinder : CallSiteBinder
	{
		readonly string methodName;

		internal PhpMethodCallBinder(string methodName) { this.methodName = methodName; }

		public override Expression Bind(object[] args, ReadOnlyCollection<ParameterExpression> parameters, LabelTarget returnLabel)
		{
			Expression arguments = Expression.NewArrayInit(typeof(object), parameters.Skip(2).Select(p => Expression.Convert(p, typeof(object))));
			Expression call = Expression.Call(typeof(PhpMethodCallBinder).GetMethod("Invoke"), Expression.Constant(methodName),
				Expression.Convert(parameters[0], typeof(object)), parameters[1], arguments);
			return Expression.Return(returnLabel, call);
		}

		/// <summary>Pushes the arguments as a stack frame and calls the method on the target's type desc.</summary>
		public static object Invoke(string methodName, object target, ScriptContext context, object[] args)
		{
			DObject obj = target as DObject;
			RoutineDelegate routine = obj != null && obj.typeDesc != null ? obj.typeDesc.GetMethod(methodName) : null;
			if (routine == null)
				throw new InvalidOperationException("Call to undefined method " + methodName + "() on " + Convert.TypeName(target));
			context.Stack.AddFrame(args);
			return routine(target, context.Stack);
		}
	}
}
