/*
 * Delegate types that write an object through a LitJson JsonWriter, one untyped and one generic.
 */
using System;


namespace LitJson
{
    internal delegate void ExporterFunc(Object obj, JsonWriter writer);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
}
