/*
 * Declares a command record of handler, string tag and untyped extension object; CmdHandlerV takes
 * that same tag and object.
 */
namespace Gaple.Table
{
	public delegate void CmdHandlerV(string tag, object ext);

	public interface ICommandDelegate
	{
		ICommandHandler Handler { get; set; }
		string Tag { get; set; }
		object ExtensionInfo { get; set; }
	}
}
