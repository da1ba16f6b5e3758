/*
 * Field attribute that stores a method name for a Unity property drawer to read.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class CallMethodAttribute : PropertyAttribute
{
    public string method_name;

    public CallMethodAttribute(string method_name)
    {
        this.method_name = method_name;
    }
}
