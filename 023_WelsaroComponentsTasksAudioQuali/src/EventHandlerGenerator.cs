/*
 * Builds a delegate of a given void event-handler type that packs the event's arguments into an
 * object array and passes that array, along with a bound target object, to a chosen method.
 */
namespace Welsaro.Components.Tasks.AudioQuality
{
    using System;
    using System.Reflection;
    using System.Reflection.Emit;

    public static class EventHandlerGenerator
    {
        public static Delegate CreateDelegate(Type eventHandlerType, MethodInfo methodToInvoke, object methodInvoker)
        {
            // The delegate type's Invoke method supplies the signature that the emitted method
            // must match.
            MethodInfo methodInfo = eventHandlerType.GetMethod("Invoke");
            bool flag = methodInfo.ReturnParameter.ParameterType != typeof(void);
            if (flag)
            {
                throw new ApplicationException("Delegate has a return type. This only supprts event handlers that are void");
            }
            ParameterInfo[] parameters = methodInfo.GetParameters();
            // Slot 0 holds the invoker's type so that CreateDelegate can bind methodInvoker as the
            // closed first argument, with the event parameters after it; for EventHandler the list
            // is [invoker type, object, EventArgs].
            Type[] types = new Type[parameters.Length + 1];
            types[0] = methodInvoker.GetType();
            for (int i = 0; i < parameters.Length; i++)
            {
                types[i + 1] = parameters[i].ParameterType;
            }
            DynamicMethod dynamicMethod = new DynamicMethod("", null, types, typeof(EventHandlerGenerator));
            ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
            LocalBuilder local = iLGenerator.DeclareLocal(typeof(object[]));
            // The array has one more slot than the event has parameters: slot 0 stays null and
            // slots 1..n receive arguments 1..n, so each array index matches its argument index.
            iLGenerator.Emit(OpCodes.Ldc_I4, parameters.Length + 1);
            iLGenerator.Emit(OpCodes.Newarr, typeof(object));
            iLGenerator.Emit(OpCodes.Stloc, local);
            for (int j = 1; j < parameters.Length + 1; j++)
            {
                iLGenerator.Emit(OpCodes.Ldloc, local);
                iLGenerator.Emit(OpCodes.Ldc_I4, j);
                iLGenerator.Emit(OpCodes.Ldarg, j);
                iLGenerator.Emit(OpCodes.Stelem_Ref);
            }
            // The array is pushed before the invoker, so methodToInvoke receives them in that
            // order as its two arguments.
            iLGenerator.Emit(OpCodes.Ldloc, local);
            iLGenerator.Emit(OpCodes.Ldarg_0);
            iLGenerator.EmitCall(OpCodes.Call, methodToInvoke, null);
            // The value methodToInvoke leaves on the stack is dropped, because the handler itself
            // returns void.
            iLGenerator.Emit(OpCodes.Pop);
            iLGenerator.Emit(OpCodes.Ret);
            // Binding methodInvoker here makes it argument 0 on every invocation.
            return dynamicMethod.CreateDelegate(eventHandlerType, methodInvoker);
        }
    }
}
