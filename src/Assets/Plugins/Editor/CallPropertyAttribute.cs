/*
 * Field attribute that stores a property name and a get flag, which defaults to true, for a
 * property drawer to read.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class CallPropertyAttribute : PropertyAttribute
{
    public string property_name;
    public bool get = true;

    public CallPropertyAttribute(string property_name)
    {
        this.property_name = property_name;
    }
}
