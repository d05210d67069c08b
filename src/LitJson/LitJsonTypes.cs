/*
 * Support types for the LitJson mapper: delegates that write a value to a JsonWriter or convert
 * JSON input into a value, each in an internal untyped and a public generic form, a factory that
 * creates IJsonWrapper objects, conditions for the writer's context, and cached reflection data
 * for one member.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal enum Condition
    {
        InArray = 0,
        InObject = 1,
        NotAProperty = 2,
        Property = 3,
        Value = 4,
    }

    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    internal delegate object ImporterFunc(object input);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    /// <summary>
    /// IsField tells which kind of member Info describes; Type is that member's value type.
    /// </summary>
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }

    public delegate IJsonWrapper WrapperFactory();
}
