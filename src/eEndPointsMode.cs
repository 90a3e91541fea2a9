/// <summary>
/// Declares eEndPointsMode with three values: AUTO, AUTOCLOSED and EXPLICIT.
/// </summary>
public enum eEndPointsMode { AUTO, AUTOCLOSED, EXPLICIT }
