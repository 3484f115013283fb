// Stand-in for UnityEngine.UnityException.
namespace UnityEngine
{
	public class UnityException : System.Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
