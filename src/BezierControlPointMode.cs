/// <summary>
/// Lists three control point modes; Free is the zero default value.
/// </summary>
public enum BezierControlPointMode
{
	Free = 0,
	Aligned = 1,
	Mirrored = 2,
}
