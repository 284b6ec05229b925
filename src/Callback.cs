/// <summary>
/// A delegate with no parameters and no result.
/// </summary>
public delegate void Callback();
