/// <summary>
/// Parameterless, void callback signature for the end of a camera step.
/// </summary>
public delegate void OnCameraStepEnd();
