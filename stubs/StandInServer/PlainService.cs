using System;
using System.Collections.Generic;
using System.Reflection;

namespace StandInServer
{
    /// <summary>
    /// A plain version of one of the server's services: the members given answer, any other fails
    /// with NotSupportedException.
    /// </summary>
    public class PlainService : DispatchProxy
    {
        private Dictionary<string, Delegate> _members;

        public static T Create<T>(params (string Name, Delegate Member)[] members)
        {
            var service = Create<T, PlainService>();
            ((PlainService)(object)service)._members = new Dictionary<string, Delegate>();
            foreach (var (name, member) in members)
            {
                ((PlainService)(object)service)._members[name] = member;
            }

            return service;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (!_members.TryGetValue(targetMethod.Name, out var member))
            {
                throw new NotSupportedException($"The stand-in server does not serve {targetMethod.DeclaringType.Name}.{targetMethod.Name}.");
            }

            try
            {
                return member.DynamicInvoke(args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}
