using System;
using System.Linq;
using System.Runtime.Serialization;

/// <summary>
/// Lets a save file name only the types a save is made of: the game state, its records, and the
/// lists and string dictionaries that hold them. Any other type is refused before it is made.
/// </summary>
public class SaveBinder : SerializationBinder
{
    private static readonly string[] collections =
    {
        "System.Collections.Generic.List`1",
        "System.Collections.Generic.Dictionary`2",
        "System.Collections.Generic.KeyValuePair`2",
        "System.Collections.Generic.GenericEqualityComparer`1"
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsSaveType(type))
        {
            throw new SerializationException("Not a save type: " + typeName);
        }
        return type;
    }

    private static bool IsSaveType(Type type)
    {
        if (type.IsGenericType)
        {
            return collections.Contains(type.GetGenericTypeDefinition().FullName) && type.GetGenericArguments().All(IsSaveType);
        }
        return type == typeof(string) || type == typeof(GameState) || typeof(SaveData).IsAssignableFrom(type);
    }
}
