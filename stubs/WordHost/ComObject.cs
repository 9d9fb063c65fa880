// Stand-in for COM's late binding (IDispatch) between Word and its callers: Word's objects reach a
// caller as COM objects that it casts to the Word interop interfaces it declares itself. Here a
// transparent proxy over a stand-in object can be cast to any of those interfaces; each call reaches
// the stand-in's member of the same name, with Word objects wrapped again on the way out. As with
// optional COM arguments, trailing arguments that the stand-in's member does not take are left off,
// and Missing.Value arrives as null.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace WordHost
{
	public class ComObject : RealProxy, IRemotingTypeInfo
	{
		private readonly object m_target;

		private ComObject(object target) : base(typeof(MarshalByRefObject))
		{
			m_target = target;
		}

		/// <summary>Stand-in objects and enumerators over them go out as COM objects; other values as they are.</summary>
		public static object Wrap(object target)
		{
			if (target == null || !(target.GetType().Assembly == typeof(ComObject).Assembly || target is IEnumerator))
				return target;
			return new ComObject(target).GetTransparentProxy();
		}

		public static object Unwrap(object value)
		{
			ComObject proxy = value != null && RemotingServices.IsTransparentProxy(value) ? RemotingServices.GetRealProxy(value) as ComObject : null;
			return proxy == null ? (value == Missing.Value ? null : value) : proxy.m_target;
		}

		public string TypeName
		{
			get { return m_target.GetType().FullName; }
			set { }
		}

		public bool CanCastTo(Type fromType, object o)
		{
			return fromType.IsInstanceOfType(m_target) || (fromType.IsInterface && fromType.Namespace == "Microsoft.Office.Interop.Word");
		}

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			MethodInfo method = (MethodInfo)call.MethodBase;
			MethodInfo target = method.DeclaringType.IsInstanceOfType(m_target) ? method : m_target.GetType().GetMethod(call.MethodName);
			if (target == null)
				return new ReturnMessage(new MissingMethodException("The Word stand-in has no " + call.MethodName + "."), call);
			try
			{
				object result = target.Invoke(m_target, call.Args.Take(target.GetParameters().Length).Select(Unwrap).ToArray());
				result = result != null && method.ReturnType.IsEnum ? Enum.ToObject(method.ReturnType, result) : Wrap(result);
				return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
			}
			catch (TargetInvocationException e)
			{
				return new ReturnMessage(e.InnerException, call);
			}
		}
	}
}
