/// <summary>
/// Editor box snapping along one axis; In keeps the box inside the edge, Out puts it outside.
/// </summary>
public enum BoxAlignment
{
	None,
	Center,
	LeftIn,
	LeftOut,
	RightIn,
	RightOut
}
