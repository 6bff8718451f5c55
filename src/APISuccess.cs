/// <summary>
/// Called with the answer of an API request: the model filled from the server, or one whose
/// error list holds the failure.
/// </summary>
public delegate void APISuccess<T>(T model);
