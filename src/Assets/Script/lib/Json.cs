/*
 * Converts LitJson data into typed objects by reflection. ToObject<T> parses or accepts a JsonData
 * and passes it to ToValue, which chooses by target type: primitives, strings and enums are cast
 * from matching JSON kinds, arrays are built in two passes that first collect nested ArrayLists
 * and measure each dimension, and other types go to ToObject(Type, JsonData). That method fills
 * lists, dictionaries, or fields and writable properties, unless the class names a static importer
 * through JsonClassImporterAttribute. Where no target type is known, values fall back to bool,
 * int, long, double, string, ArrayList or Dictionary<string, object>.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using LitJson;

/// <summary>
/// Names a static method on the marked class, taking one JsonData, that ToObject invokes to build
/// the whole instance instead of creating and filling it by reflection.
/// </summary>
[AttributeUsage(System.AttributeTargets.Class)]
public class  JsonClassImporterAttribute : System.Attribute
{
  private string importer_method_name_;

  public JsonClassImporterAttribute(string importer_method_name)
  {
    importer_method_name_ = importer_method_name;
  }

  public string importer_method_name
  {
    get { return importer_method_name_; }
  }
}

/// <summary>
/// Names a static method taking one JsonData that produces the marked field's value; it is looked
/// up on the class that declares the field, not on the field's own type.
/// </summary>
[AttributeUsage(System.AttributeTargets.Field)]
public class JsonFieldImporterAttribute : System.Attribute
{
  private string importer_method_name_;

  public JsonFieldImporterAttribute(string importer_method_name)
  {
    importer_method_name_ = importer_method_name;
  }

  public string importer_method_name
  {
    get { return importer_method_name_; }
  }
}

public static class JsonImporter
{
  /// <summary>
  /// Instance members of any visibility are scanned; the field loop then keeps only public or
  /// [Serializable] ones, while properties are taken whenever writable.
  /// </summary>
  private const BindingFlags kMemberBindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
  /// <summary>
  /// Importer methods may be public or private but must be static, since they are invoked with a
  /// null target.
  /// </summary>
  private const BindingFlags kImporterMethodBindingFlags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

  public static T ToObject<T>(string json)
  {
    JsonData jd = JsonMapper.ToObject(json);
    return ToObject<T>(jd);
  }

  public static T ToObject<T>(JsonData json)
  {
    return (T)ToValue(typeof(T), json);
  }

  /// <summary>
  /// Returns null when the JSON kind does not fit the target, such as a string read into an int, so
  /// that value is not converted. Integer narrowing uses plain casts, which by default are
  /// unchecked in C#, so a JSON 300 read as byte gives 44.
  /// </summary>
  private static object ToValue(System.Type type, JsonData json)
  {
    object value = null;
    if (type.IsPrimitive)
    {
      if (type == typeof(bool))
      {
        if (json.IsBoolean) { value = (bool)json; }
      }
      else if (type == typeof(byte))
      {
        if (json.IsInt) { value = (byte)(int)json; }
        else if (json.IsLong) { value = (byte)(long)json; }
      }
      else if (type == typeof(sbyte))
      {
        if (json.IsInt) { value = (sbyte)(int)json; }
        else if (json.IsLong) { value = (sbyte)(long)json; }
      }
      else if (type == typeof(short))
      {
        if (json.IsInt) { value = (short)(int)json; }
        else if (json.IsLong) { value = (short)(long)json; }
      }
      else if (type == typeof(ushort))
      {
        if (json.IsInt) { value = (ushort)(int)json; }
        else if (json.IsLong) { value = (ushort)(long)json; }
      }
      else if (type == typeof(int))
      {
        if (json.IsInt) { value = (int)json; }
        else if (json.IsLong) { value = (int)(long)json; }
      }
      else if (type == typeof(uint))
      {
        if (json.IsInt) { value = (uint)(int)json; }
        else if (json.IsLong) { value = (uint)(long)json; }
      }
      else if (type == typeof(long))
      {
        if (json.IsInt) { value = (long)(int)json; }
        else if (json.IsLong) { value = (long)json; }
      }
      else if (type == typeof(ulong))
      {
        if (json.IsInt) { value = (ulong)(int)json; }
        else if (json.IsLong) { value = (ulong)(long)json; }
      }
      else if (type == typeof(char))
      {
        if (json.IsInt) { value = (char)(int)json; }
        else if (json.IsLong) { value = (char)(long)json; }
      }
      else if (type == typeof(double))
      {
        // Floating-point targets also accept integer JSON, so 3 becomes 3.0, while integer targets
        // never accept a JSON double.
        if (json.IsDouble) { value = (double)json; }
        else if (json.IsInt) { value = (double)(int)json; }
        else if (json.IsLong) { value = (double)(long)json; }
      }
      else if (type == typeof(float))
      {
        if (json.IsDouble) { value = (float)(double)json; }
        else if (json.IsInt) { value = (float)(int)json; }
        else if (json.IsLong) { value = (float)(long)json; }
      }
    }
    else if (type == typeof(string))
    {
      if (json.IsString) { value = (string)json; }
    }
    else if (type.IsEnum)
    {
      // Enums are read only from their underlying number; a JSON string with the member name
      // yields null.
      if (json.IsInt) { value = Enum.ToObject(type, (int)json); }
      else if (json.IsLong) { value = Enum.ToObject(type, (long)json); }
    }
    else if (type.IsArray)
    {
      value = ToArray(type, json);
    }
    else
    {
      value = ToObject(type, json);
    }
    return value;
  }

  /// <summary>
  /// Untyped conversion used when no element or value type can be found; a JSON kind matching none
  /// of the checks leaves null.
  /// </summary>
  private static object ToValue(JsonData json)
  {
    object value = null;

    if (json.IsBoolean) { value = (bool)json; }
    else if (json.IsInt) { value = (int)json; }
    else if (json.IsLong) { value = (long)json; }
    else if (json.IsDouble) { value = (double)json; }
    else if (json.IsString) { value = (string)json; }
    else if (json.IsArray) { value = ToArray(json); }
    else if (json.IsObject) { value = ToDictionay(json); }

    return value;
  }

  /// <summary>
  /// Builds a rectangular array from possibly ragged nested JSON. For int[,] and [[1,2],[3]], the
  /// first pass records lengths {2,2}, a 2x2 array is created, and the slot with no data keeps 0.
  /// </summary>
  private static object ToArray(System.Type type, JsonData json)
  {
    System.Type element_type = type.GetElementType();
    int[] lengths = new int[type.GetArrayRank()]; // インデックスのx, y, zそれぞれの要素数を格納
    ArrayList list = ToArray(element_type, 0, lengths, json);

    Array arrayInst = Array.CreateInstance(element_type, lengths);  // 要素数を指定して配列を作成
    CopyArray(arrayInst, list);
    return arrayInst;
  }

  private static ArrayList ToArray(System.Type element_type, int rank, int[] lengths, JsonData json)
  {
    ArrayList list = new ArrayList();
    if (json.IsArray)
    {
      int count = json.Count;
      // True at the innermost dimension, where entries are converted to the element type instead
      // of being recursed into.
      bool is_element_rank = rank + 1 >= lengths.Length;
      for (int i = 0; i < count; ++i)
      {
        if (is_element_rank)
        {
          list.Add(ToValue(element_type, json[i]));
        }
        else
        {
          list.Add(ToArray(element_type, rank + 1, lengths, json[i]));
        }
      }
      // Each dimension keeps the largest count seen across all sibling arrays, so shorter rows
      // leave trailing slots at their default.
      if (lengths[rank] < count)
      {
        lengths[rank] = count;
      }
    }
    return list;
  }

  private static object ToArray(JsonData json)
  {
    ArrayList list = new ArrayList();
    for (int i = 0, size = json.Count; i < size; ++i)
    {
      list.Add(ToValue(json[i]));
    }
    return list;
  }

  private static void CopyArray(System.Array array, ArrayList list)
  {
    int[] indices = new int[array.Rank];
    CopyArray(array, list, 0, indices);
  }

  /// <summary>
  /// Walks the nested ArrayLists in step with one shared index vector; each level overwrites only
  /// its own position before descending.
  /// </summary>
  private static void CopyArray(System.Array array, ArrayList list, int rank, int[] indices)
  {
    int count = list.Count;
    bool is_element_rank = rank + 1 >= array.Rank;
    for (int i = 0; i < count; ++i)
    {
      indices[rank] = i;
      if (is_element_rank)
      {
        try
        {
          array.SetValue(list[i], indices);
        }
        catch (InvalidCastException) // 型が異なっていた場合は無視
        {
        }
      }
      else
      {
        CopyArray(array, (ArrayList)list[i], rank + 1, indices);
      }
    }
  }

  /// <summary>
  /// The importer lookup happens first; without one, the type needs a constructor that
  /// Activator.CreateInstance can call with no arguments.
  /// </summary>
  private static object ToObject(System.Type type, JsonData json)
  {
    object ret = null;
    System.Reflection.MethodInfo importer = null;

    // クラスにインポータクラス属性が付いている場合にはインポータメソッドを検索
    JsonClassImporterAttribute class_attr = GetCustomAttribute<JsonClassImporterAttribute>(type);
    if (null != class_attr)
    {
      importer = GetImporterMethodInfo(type, class_attr.importer_method_name);
    }

    if (null != importer)
    {
      // インポータメソッドが存在した場合にはそちらを実行
      ret = importer.Invoke(null, new object[] { json });
    }
    else
    {
      // インスタンス生成
      ret = System.Activator.CreateInstance(type);

      // A JSON array fills the instance only if the type implements the non-generic IList; JSON
      // that is neither an array nor an object returns the new, unfilled instance.
      if (json.IsArray)
      {
        System.Collections.IList list = ret as System.Collections.IList;
        if (null != list)
        {
          System.Type arg_type = null;
          // The element type comes from IList<T>, found by its generic name; without it, elements
          // go through the untyped ToValue.
          System.Type interface_type = type.GetInterface("System.Collections.Generic.IList`1");
          if (null != interface_type)
          {
            arg_type = interface_type.GetGenericArguments()[0];
          }

          int size = json.Count;
          for (int i = 0; i < size; ++i)
          {
            if (null != arg_type)
            {
              list.Add(ToValue(arg_type, json[i]));
            }
            else
            {
              list.Add(ToValue(json[i]));
            }
          }
        }
      }
      else if (json.IsObject)
      {
        System.Collections.IDictionary dict = ret as System.Collections.IDictionary;
        if (null != dict)
        {
          System.Type arg_type = null;
          System.Type interface_type = type.GetInterface("System.Collections.Generic.IDictionary`2");

          if (null != interface_type)
          {
            // Index 1 is the value type of IDictionary<TKey,TValue>; keys are always passed as the
            // JSON strings.
            arg_type = interface_type.GetGenericArguments()[1];
          }

          foreach (string key in json.Keys)
          {
            if (null != arg_type)
            {
              dict.Add(key, ToValue(arg_type, json[key]));
            }
            else
            {
              dict.Add(key, ToValue(json[key]));
            }
          }
        }
        else
        {
          // フィールドの走査
          System.Reflection.FieldInfo[] fields = type.GetFields(kMemberBindingFlags);
          // A field with no matching JSON key and no field importer keeps the value the
          // constructor gave it.
          foreach (System.Reflection.FieldInfo field in fields)
          {
            // publicかSerializableの場合のみ
            if (field.IsPublic || HasCustomAttribute<System.SerializableAttribute>(field))
            {
              // NonSerializeの場合は無視
              if (!HasCustomAttribute<System.NonSerializedAttribute>(field))
              {
                JsonData field_json = null;
                if (json.Keys.Contains(field.Name))
                {
                  field_json = json[field.Name];
                }

                // フィールドにインポータクラス属性が付いている場合にはインポータメソッドを検索
                System.Reflection.MethodInfo field_importer = null;
                object[] field_attrs = field.GetCustomAttributes(typeof(JsonFieldImporterAttribute), false);
                if (field_attrs.Length > 0)
                {
                  JsonFieldImporterAttribute field_attr = field_attrs[0] as JsonFieldImporterAttribute;
                  // The importer is searched for on the containing type with the same static,
                  // one-JsonData signature as class importers.
                  field_importer = GetImporterMethodInfo(type, field_attr.importer_method_name);
                }
                // A field importer runs whether or not the key exists, receiving null when it is
                // missing.
                if (null != field_importer)
                {
                  field.SetValue(ret, field_importer.Invoke(null, new object[] { field_json }));
                }
                else if (null != field_json)
                {
                  field.SetValue(ret, ToValue(field.FieldType, field_json));
                }
              }
            }
          }

          // プロパティの走査
          System.Reflection.PropertyInfo[] properties = type.GetProperties(kMemberBindingFlags);
          // Properties use no attributes or importers: any writable one whose name matches a key
          // is set.
          foreach (System.Reflection.PropertyInfo property in properties)
          {
            if (property.CanWrite)
            {
              if (json.Keys.Contains(property.Name))
              {
                property.SetValue(ret, ToValue(property.PropertyType, json[property.Name]), null);
              }
            }
          }
        }
      }
    }
    return ret;
  }

  /// <summary>
  /// Nested objects become Dictionary&lt;string, object&gt; and nested arrays become ArrayList,
  /// recursively.
  /// </summary>
  private static object ToDictionay(JsonData json)
  {
    Dictionary<string, object> dic = new Dictionary<string, object>();
    foreach (string key in json.Keys)
    {
      dic.Add(key, ToValue(json[key]));
    }
    return dic;
  }

  private static bool HasCustomAttribute<T>(System.Reflection.MemberInfo member_info)
    where T : System.Attribute
  {
    return member_info.GetCustomAttributes(typeof(T), false).Length > 0;
  }

  /// <summary>
  /// Returns the first matching attribute declared directly on the type; attributes from base
  /// classes are not searched.
  /// </summary>
  private static T GetCustomAttribute<T>(System.Type type)
    where T : System.Attribute
  {
    object[] attrs = type.GetCustomAttributes(typeof(T), false);
    return attrs.Length <= 0 ? null : (attrs[0] as T);
  }

  /// <summary>
  /// Matches only a static method whose single parameter is JsonData; otherwise it returns null and
  /// the caller fills the object by reflection.
  /// </summary>
  private static System.Reflection.MethodInfo GetImporterMethodInfo(System.Type type, string method_name)
  {
    return type.GetMethod(method_name, kImporterMethodBindingFlags,
      null, new System.Type[] { typeof(JsonData) }, null);
  }
}
