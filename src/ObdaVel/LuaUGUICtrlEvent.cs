namespace ObdaVel
{
    /// <summary>
    /// UI event ids that Lua passes to LuaBehaviour.RegistUIEvent.
    /// </summary>
    public enum enmLuaUGUICtrlEvent
    {
        OnClick,
        OnValueChanged_Toggle,
        OnClickComboBox,
        OnClickComboBoxDownList,
        OnValueChanged_InputField,
        OnPointerClick_EventTrigger,
    }
}
