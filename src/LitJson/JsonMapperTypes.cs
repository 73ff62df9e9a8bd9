/*
 * Delegate shapes for importing JSON values and building wrappers, plus a struct recording a
 * member and its type.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal delegate object ImporterFunc(object input);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    public delegate IJsonWrapper WrapperFactory();

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool IsField;
        public Type Type;
    }
}
