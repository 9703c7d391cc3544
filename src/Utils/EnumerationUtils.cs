/*
 * Turns an enum type into name-to-value dictionaries or key/value lists for display. ToDictionary
 * and ToDescriptionDictionary walk Enum.GetValues and key each value by its member name or by its
 * DescriptionAttribute text. The list methods build on those dictionaries and reshape each pair
 * into an EnumScheme.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Garretor.CIM.Utils {
    /// <summary>
    /// 枚举类型工具类
    /// </summary>
    public static class EnumerationUtils {
        /// <summary>
        /// 枚举类型转换为字典
        /// </summary>
        /// <typeparam name="TEnumType">枚举类型</typeparam>
        /// <typeparam name="TValueType">返回的数据类型</typeparam>
        /// <returns>转换完成的字典</returns>
        public static IDictionary<string, TValueType> ToDictionary<TEnumType, TValueType>() where TEnumType : Enum {
            // Keys must be unique: two members sharing one value format to the same name, and Add
            // then throws ArgumentException.
            var dic = new Dictionary<string, TValueType>();
            var values = Enum.GetValues(typeof(TEnumType));
            foreach (var value in values) {
                // Unboxing succeeds only when TValueType is the enum itself or its underlying
                // integral type, such as int for an enum with no explicit base type. Any other
                // type throws InvalidCastException.
                dic.Add(value.ToString(), (TValueType)value);
            }

            return dic;
        }

        /// <summary>
        /// 枚举类型转换为字典
        /// </summary>
        /// <typeparam name="TEnumType">枚举类型</typeparam>
        /// <typeparam name="TValueType">返回的数据类型</typeparam>
        /// <returns>转换完成的字典</returns>
        public static IDictionary<string, TValueType> ToDescriptionDictionary<TEnumType, TValueType>() where TEnumType : Enum {
            var dic = new Dictionary<string, TValueType>();
            var values = Enum.GetValues(typeof(TEnumType));
            foreach (var value in values) {
                var text = value.ToString();
                // Looks up the member's field by its name so that its attributes can be read.
                var field = value.GetType().GetField(text);
                var attributes = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                // Only the first DescriptionAttribute is used, and members without one keep their
                // name. A description equal to another member's key also makes Add throw.
                if (attributes != null && attributes.Length > 0 && attributes[0] is DescriptionAttribute attribute) {
                    text = attribute.Description;
                }

                dic.Add(text, (TValueType)value);
            }

            return dic;
        }

        /// <summary>
        /// 枚举类型转换为枚举列表
        /// </summary>
        /// <typeparam name="TEnumType">枚举类型</typeparam>
        /// <typeparam name="TValueType">返回的数据类型</typeparam>
        /// <returns>转换完成的列表</returns>
        public static IList<EnumScheme<TValueType>> ToList<TEnumType, TValueType>() where TEnumType : Enum {
            var list = new List<EnumScheme<TValueType>>();
            // Inherits the duplicate-name and cast rules of ToDictionary, and each pair becomes
            // one list entry.
            var dic = ToDictionary<TEnumType, TValueType>();
            dic.ForEach(pair => {
                list.Add(new EnumScheme<TValueType> {
                    Key = pair.Key,
                    Value = pair.Value
                });
            });
            return list;
        }

        /// <summary>
        /// 枚举类型转换为枚举列表
        /// </summary>
        /// <typeparam name="TEnumType">枚举类型</typeparam>
        /// <typeparam name="TValueType">返回的数据类型</typeparam>
        /// <returns>转换完成的列表</returns>
        public static IList<EnumScheme<TValueType>> ToNumList<TEnumType, TValueType>() where TEnumType : Enum {
            var list = new List<EnumScheme<TValueType>>();
            var dic = ToDictionary<TEnumType, TValueType>();
            dic.ForEach(pair => {
                list.Add(new EnumScheme<TValueType> {
                    Key = $"{pair.Value}:{pair.Key}",
                    Value = pair.Value
                });
            });
            return list;
        }

        /// <summary>
        /// 枚举类型转换为枚举列表
        /// </summary>
        /// <typeparam name="TEnumType">枚举类型</typeparam>
        /// <typeparam name="TValueType">返回的数据类型</typeparam>
        /// <returns>转换完成的列表</returns>
        public static IList<EnumScheme<TValueType>> ToNumDescriptionList<TEnumType, TValueType>() where TEnumType : Enum {
            var list = new List<EnumScheme<TValueType>>();
            var dic = ToDescriptionDictionary<TEnumType, TValueType>();
            dic.ForEach(pair => {
                list.Add(new EnumScheme<TValueType> {
                    Key = $"{pair.Value}:{pair.Key}",
                    Value = pair.Value
                });
            });
            return list;
        }

        /// <summary>
        /// 枚举集合
        /// </summary>
        /// <typeparam name="TValueType">返回的数据类型</typeparam>
        public class EnumScheme<TValueType> {
            /// <summary>
            /// 值
            /// </summary>
            public TValueType Value { get; set; }
            /// <summary>
            ///Key
            /// </summary>
            public string Key { get; set; }
        }
    }
}
