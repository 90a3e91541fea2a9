/// <summary>
/// Declares eWrapMode with two values, ONCE and LOOP, in the global namespace.
/// </summary>
public enum eWrapMode { ONCE, LOOP }
