/// <summary>
/// The GUI layout reader: the same text reader as FileIO, over a Unity Resources path such as
/// "Layout/MainGUI". A layout holds width, height, the rect count, then per rect id, x, y, w, h,
/// then the image count, then per image id and image name.
/// </summary>
public class ReadFile : FileIO
{
	public ReadFile(string file) : base(file, false)
	{
	}
}
