using System;

namespace Garretor.CIM.Entities.WorkLayouts
{
    /// <summary>
    /// 基础枚举型
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// 字符输入
        /// </summary>
        TextBox,

        /// <summary>
        /// 无符号8位整数
        /// </summary>
        NumUpDownUInt8,

        /// <summary>
        /// 无符号16位整数
        /// </summary>
        NumUpDownUInt16,

        /// <summary>
        /// 无符号32位整数
        /// </summary>
        NumUpDownUInt32,

        /// <summary>
        /// 下拉框
        /// </summary>
        ComboBox,

        /// <summary>
        /// 勾选
        /// </summary>
        CheckBox,

        /// <summary>
        /// 按钮
        /// </summary>
        BtnClass
    }

    /// <summary>
    /// 基础枚举返回型
    /// </summary>
    public class ColEnumModel
    {
        /// <summary>
        /// 枚举字段值
        /// </summary>
        public int ItemValue { get; set; }

        /// <summary>
        /// 枚举显示值
        /// </summary>
        public string ItemDisplay { get; set; }
    }
}

namespace Garretor.CIM.Attributes
{
    /// <summary>
    /// 业务类型属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IColumnAttribute : Attribute
    {
        /// <summary>
        /// 列类型
        /// </summary>
        public string ColType { get; set; }

        /// <summary>
        /// 列名
        /// </summary>
        public string ColName { get; set; }

        /// <summary>
        /// 列显示顺序
        /// </summary>
        public int ColIndex { get; set; }

        /// <summary>
        /// 列宽度
        /// </summary>
        public int ColLength { get; set; }
    }
}
