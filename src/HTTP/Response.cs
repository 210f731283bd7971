/*
 * Holds a finished request's body, as raw bytes and decoded text.
 */
namespace HTTP
{
	public class Response
	{
		public string Text;
		public byte[] Bytes;
	}
}
