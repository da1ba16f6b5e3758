/*
 * Two field markers that carry no data; only the first derives from PropertyAttribute, the type
 * Unity uses to choose a property drawer.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class ShowEnumDescriptionAttribute : PropertyAttribute
{
    public ShowEnumDescriptionAttribute() {}
}

/// <summary>
/// ヘッダー部分の列挙型のラベル表示を非表示にする
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class HideShowEnumDescriptionFieldAttribute : Attribute
{
    public HideShowEnumDescriptionFieldAttribute() { }
}
