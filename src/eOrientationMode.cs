/// <summary>
/// Declares eOrientationMode with two values, NODE and TANGENT, in the global namespace.
/// </summary>
public enum eOrientationMode { NODE, TANGENT }
