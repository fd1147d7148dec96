/// <summary>
/// Declares a no-argument end callback and enums for orientation, wrapping and end points.
/// </summary>
public delegate void OnEndCallback();
public enum eOrientationMode { NODE = 0, TANGENT = 1 }
public enum eWrapMode { ONCE = 0, LOOP }
public enum eEndPointsMode { AUTO = 0, AUTOCLOSED = 1, EXPLICIT = 2 }
