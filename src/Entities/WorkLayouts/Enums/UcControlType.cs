/*
 * UI control kinds, with one numeric up-down variant for each integer width and signedness.
 */
namespace Garretor.CIM.Entities.WorkLayouts.Enums;

public enum UcControlType
{
    TextBox,
    ComboBox,
    CheckBox,
    BtnClass,
    NumUpDownByte,
    NumUpDownSByte,
    NumUpDownUInt16,
    NumUpDownInt16,
    NumUpDownUInt32,
    NumUpDownInt32,
    NumUpDownUInt64,
    NumUpDownInt64,
    DateTimePicker
}
