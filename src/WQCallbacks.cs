/// <summary>
/// Listener signatures with zero, one or two arguments; ShootButton registers a one-argument bool
/// form.
/// </summary>
public delegate void WQCallback();
public delegate void WQCallback<T>( T arg1 );
public delegate void WQCallback<T,U>( T arg1, U arg2 );
