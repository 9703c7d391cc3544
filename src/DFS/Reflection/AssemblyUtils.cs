using System.Reflection;

namespace Garretor.CIM.DFS.Reflection;

public static class AssemblyUtils
{
    /// <summary>
    /// Only the entry assembly is scanned, so an implementation in another assembly is not found by
    /// this overload.
    /// </summary>
    public static List<Type> GetTypesImplementingOf(Type desireType)
    {
        // This returns null when called from unmanaged hosts, so the next line throws there.
        var assembly = Assembly.GetEntryAssembly();
        var types = assembly.GetTypes();
        return GetTypesImplementingOf(types, desireType);
    }
    
    public static List<Type> GetTypesImplementingOf(Assembly assembly, Type desireType)
    {
        return GetTypesImplementingOf(new[]{assembly}, desireType);
    }
    
    public static List<Type> GetTypesImplementingOf(Assembly[] assemblies, Type desireType)
    {
        List<Type> derivedTypes = new List<Type>();
        foreach (var assembly in assemblies)
        {
            var types = assembly.GetTypes();
            derivedTypes.AddRange(GetTypesImplementingOf(types, desireType));
        }

        return derivedTypes;
    }

    public static List<Type> GetTypesImplementingOf<T>() where T: class
    {
        var desireType= typeof(T);
        // The assembly is loaded from its file location.
        var assembly = Assembly.LoadFrom(desireType.Assembly.Location);
        var types = assembly.GetTypes();
        return GetTypesImplementingOf(types, desireType);
    }
    
    public static List<Type> GetTypesImplementingOf(string location, Type desireType)
    {
        var assembly = Assembly.LoadFrom(location);
        Type[] types = assembly.GetTypes();
        return GetTypesImplementingOf(types, desireType);
    }
    
    public static List<Type> GetTypesImplementingOf<T>(string location) where T: class
    {
        var assembly = Assembly.LoadFrom(location);
        Type[] types = assembly.GetTypes();
        return GetTypesImplementingOf<T>(types);
    }

    public static List<Type> GetTypesImplementingOf(Type[] sourceTypes, Type desireType)
    {
        List<Type> derivedTypes = new List<Type>();
        GetTypesImplementingOf(sourceTypes, desireType, ref derivedTypes);
        return derivedTypes;
    }
    
    public static List<Type> GetTypesImplementingOf<T>(Type[] sourceTypes) where T : class
    {
        var desireType = typeof(T);
        List<Type> derivedTypes = new List<Type>();
        GetTypesImplementingOf(sourceTypes, desireType, ref derivedTypes);
        return derivedTypes;
    }

    /// <summary>
    /// The search strategy depends on the target: interfaces match by type, generic classes match
    /// by generic definition, and other classes use assignability.
    /// </summary>
    private static void GetTypesImplementingOf(Type[] sourceTypes, Type desireType, ref List<Type> results)
    {
        // 目标类型假定为引用类型

        if (desireType.IsInterface)
        {
            GetDerivedFromInterface(sourceTypes, desireType, ref results);
        }
        else
        {
            if (desireType.IsGenericType)
            {
                // The target must be an open generic definition, because it is compared with
                // GetGenericTypeDefinition.
                GetDerivedFromGeneric(sourceTypes, desireType, ref results);
            }
            else
            {
                GetDerivedFromNonGeneric(sourceTypes, desireType, ref results);
            }
        }
    }

    /// <summary>
    /// 继承自泛型类派生而来  （MyClass:MyBaseClass<A,B>[,IMyClass<C>...]）
    /// </summary>
    /// <param name="sourceTypes"></param>
    /// <param name="desireType"></param>
    /// <param name="results"></param>
    private static void GetDerivedFromGeneric(Type[] sourceTypes, Type desireType, ref List<Type> results)
    {
        var types = sourceTypes.Where(t => t.BaseType != null
                                           && t.BaseType.IsGenericType
                                           && t.BaseType.GetGenericTypeDefinition() == desireType);
        // The query is lazy and enumerated twice, once for AddRange and once for the recursion.
        results.AddRange(types);
        
        // Each match is searched again as a non-generic base, which adds its subclasses.
        foreach (var type in types)
        {
            // 方便继续获取下一级别的派生类型
            GetTypesImplementingOf(sourceTypes, type, ref results);
        }
    }

    /// <summary>
    /// 继续自非泛型类派生而来 （MyClass:MyBaseClass[,IMyClass...]）
    /// </summary>
    /// <param name="sourceTypes"></param>
    /// <param name="desireType"></param>
    /// <param name="results"></param>
    private static void GetDerivedFromNonGeneric(Type[] sourceTypes, Type desireType, ref List<Type> results)
    {
        // IsAssignableFrom already includes indirect subclasses, so no further level is searched.
        var types = sourceTypes.Where(t => t != desireType && desireType.IsAssignableFrom(t));
        results.AddRange(types);
    }

    /// <summary>
    /// 继承自接口派生而来  （MyClass:IMyClass）
    /// </summary>
    /// <param name="sourceTypes"></param>
    /// <param name="desireType"></param>
    /// <param name="results"></param>
    private static void GetDerivedFromInterface(Type[] sourceTypes, Type desireType, ref List<Type> results)
    {
        foreach (var type in sourceTypes)
        {
            // The interface must be the same type; an open definition such as IFoo<> matches each
            // IFoo<T>. Abstract classes are included.
            if (!type.IsInterface && type.GetInterfaces().Any(q => q == desireType || q.IsGenericType && q.GetGenericTypeDefinition() == desireType))
            {
                results.Add(type);
            }
        }
    }

    /// <summary>
    /// 检查泛型参数是否相等，泛型参数派生对象也匹配
    /// </summary>
    /// <param name="destGenericArguments"></param>
    /// <param name="sourceGenericArguments"></param>
    /// <returns></returns>
    public static bool CheckGenericArgumentsIsEqual(Type[] destGenericArguments, params Type[] sourceGenericArguments)
    {
        // Arrays of different lengths never match.
        if (destGenericArguments.Length != sourceGenericArguments.Length) return false;

        for (int i = 0; i < destGenericArguments.Length; i++)
        {
            var destArgType = destGenericArguments[i];
            var sourceArgType = sourceGenericArguments[i];
            // The source argument matches when it is the destination argument or derives from it.
            if (!destArgType.IsAssignableFrom(sourceArgType))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 构造一个包含指定类型参数的泛型方法的 MethodInfo。
    /// </summary>
    /// <param name="classOfType">获取方法的类型</param>
    /// <param name="classOfMethodName">获取方法的名称</param>
    /// <param name="methodOfTArgs">用于构造 CurrentMethod 表示的泛型方法的类型实参</param>
    /// <returns>
    /// TResult 表示的泛型方法，此方法是为 GenericTypeArguments 属性中的类型实参构造的。
    /// </returns>
    public static MethodInfo MakeGenericMethod(Type classOfType, string classOfMethodName, params Type[] methodOfTArgs)
    {
        // GetMethod throws when several overloads share the name, and returns null when none is
        // public.
        var method = classOfType.GetMethod(classOfMethodName);
        var methodOfT = method.MakeGenericMethod(methodOfTArgs);
        return methodOfT;
    }

    /// <summary>
    /// 通过反射查找指定类型，并创建实例
    /// </summary>
    /// <param name="type">可以是泛型类型，也可以是非泛型类型</param>
    /// <param name="constructorArgs">用于构造类型的构造函数参数</param>
    /// <returns></returns>
    /// <exception cref="TypeLoadException"></exception>
    /// <exception cref="InvalidCastException"></exception>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="MethodAccessException"></exception>
    /// <exception cref="MissingMethodException"></exception>
    /// <exception cref="ArgumentException"></exception>
    /// <exception cref="TargetInvocationException"></exception>
    /// <exception cref="TargetParameterCountException"></exception>
    /// <exception cref="NotSupportedException"></exception>
    /// <exception cref="MemberAccessException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public static object CreateInstanceImplementingOf(Type type, params object[] constructorArgs)
    {
        object instance = null;
        // For a non-generic type this is empty, so every candidate passes the argument check.
        var desireTypeArguments = type.GetGenericArguments();

        // The scan covers the entry assembly only.
        var types = GetTypesImplementingOf(type);
        // An abstract class cannot be created; its concrete subclasses are in the list themselves.
        foreach (var derivedType in types.Where(t => !t.IsAbstract))
        {
            var implementedInterfaces = derivedType.GetTypeInfo().ImplementedInterfaces;
            foreach (var implementedInterface in implementedInterfaces)
            {
                var implementedInterfaceArguments = implementedInterface.GetGenericArguments();
                // An interface qualifies when it has the same number of type arguments and
                // contains each desired argument, in any order.
                if (implementedInterfaceArguments.Length == desireTypeArguments.Length)
                {
                    bool missingArgument = false;
                    foreach (var argument in desireTypeArguments)
                    {
                        if (implementedInterfaceArguments.Any(q => q.Equals(argument)) == false)
                        {
                            missingArgument = true;
                            break;
                        }
                    }

                    if (missingArgument == false)
                    {
                        // When several types qualify, the last one created wins, and each match
                        // constructs a new instance. Null is returned when nothing matches.
                        instance = Activator.CreateInstance(derivedType, constructorArgs);
                    }
                }
            }
        }

        return instance;
    }
}
