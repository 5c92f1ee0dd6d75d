/// <summary>
/// View modes: ViewPortMode is 0 and RenderBufferMode is 1.
/// </summary>
public enum ViewMode
{
    ViewPortMode,
    RenderBufferMode
}
