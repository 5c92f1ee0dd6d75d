/// <summary>
/// Parameterless, void callback signature for the start of a camera step.
/// </summary>
public delegate void OnCameraStepStart();
