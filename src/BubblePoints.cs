/// <summary>
/// Points bubble of the menu; opened as a modal dialog from the points counter.
/// </summary>
public class BubblePoints : GenericDialog
{
}
