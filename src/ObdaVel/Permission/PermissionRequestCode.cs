namespace ObdaVel.Permission
{
    /// <summary>
    /// Request codes passed with permission prompts; large values keep them apart from other
    /// request codes.
    /// </summary>
    public enum PermissionRequestCode
    {
        /// <summary>
        /// Sms.
        /// </summary>
        Sms_Code = 100001,
        /// <summary>
        /// The phone code.
        /// </summary>
        Phone_Code = 100002,
    }
}
