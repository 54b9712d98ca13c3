/*
 * Exposes Init and StartMain as the only entry points of the XLua service.
 */
namespace ObdaVel.Main
{
    public interface IXLuaService
    {
		void Init();
		void StartMain();
	}

}
