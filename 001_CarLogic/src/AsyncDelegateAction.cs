/*
 * Declares delegate shapes for chained async steps, each given a next callback plus optional kill,
 * size or param arguments.
 */
using System;

public class AsyncDelegateAction
{
	public delegate void AsyncThenDelegateEvent ( Action next , Action kill );
	public delegate void AsyncThenDelegate ( Action next );
	public delegate void AsyncThreadDelegate ( Action next );
	public delegate void AsyncParallelDelegate ( Action next , int size );
	public delegate void AsyncThreadDelegateParam ( object param, Action next  ) ;
}
