/// <summary>
/// Parameterless, void callback signature for when a scene load is done.
/// </summary>
public delegate void SceneLoadDoneCallFunc();
