/// <summary>
/// Delegate for an internal callback that takes one float and returns nothing.
/// </summary>
internal delegate void UpdateDelegate(float in_param);
