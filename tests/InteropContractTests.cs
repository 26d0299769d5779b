/*
 * Uses reflection to check that the interop declarations agree with each other. Each ISPortAx
 * method must carry the same DispId on SPortAxClass, and the ten event methods must use DispIds 1
 * through 10. SPortAx must name SPortAxClass as its coclass, and the event attribute must point to
 * the right source interface and provider.
 */
namespace SPortLib.Tests
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using Xunit;

    public class InteropContractTests
    {
        private static int DispIdOf(MemberInfo member)
        {
            // GetCustomAttribute gives null when the attribute is missing, so a member without a
            // DispId fails here with an exception.
            return member.GetCustomAttribute<DispIdAttribute>().Value;
        }

        [Fact]
        public void DispIdsCoClassAndEventInterfaceMatchTheControl()
        {
            foreach (MethodInfo method in typeof(ISPortAx).GetMethods())
            {
                Type[] parameters = method.GetParameters().Select(p => p.ParameterType).ToArray();
                // The method is matched by name and parameter types, so overloads resolve to the
                // right one; a missing match is null and fails in DispIdOf.
                MethodInfo implementation = typeof(SPortAxClass).GetMethod(method.Name, parameters);
                Assert.True(DispIdOf(method) == DispIdOf(implementation), method.Name);
            }

            int[] eventIds = typeof(_ISPortAxEvents).GetMethods().Select(DispIdOf).OrderBy(id => id).ToArray();
            // Sorting makes the check independent of the order GetMethods returns; gaps or
            // duplicates fail.
            Assert.Equal(Enumerable.Range(1, 10), eventIds);

            Assert.Equal(typeof(SPortAxClass), typeof(SPortAx).GetCustomAttribute<CoClassAttribute>().CoClass);
            ComEventInterfaceAttribute events = typeof(_ISPortAxEvents_Event).GetCustomAttribute<ComEventInterfaceAttribute>();
            Assert.Equal(typeof(_ISPortAxEvents), events.SourceInterface);
            Assert.Equal(typeof(ISPortAx).Assembly.GetType("SPortLib._ISPortAxEvents_EventProvider"), events.EventProvider);
        }
    }
}
