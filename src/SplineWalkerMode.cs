/// <summary>
/// Three ways to walk a spline; Once is the zero default.
/// </summary>
public enum SplineWalkerMode
{
	Once = 0,
	Loop = 1,
	PingPong = 2,
}
