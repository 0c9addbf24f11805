/// <summary>
/// Lives bubble of the menu; opened as a modal dialog from the lives counter.
/// </summary>
public class BubbleLives : GenericDialog
{
}
