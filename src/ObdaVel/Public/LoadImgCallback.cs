using UnityEngine.UI;
using XLua;

namespace ObdaVel.Public
{
    // 在这里我定义了带有CSharpCallLua特性的委托
    [CSharpCallLua]
    public delegate void LoadImgCallback(Image img, bool ret);
}
