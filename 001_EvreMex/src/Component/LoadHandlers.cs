using EvreMex.Database;
using EvreMex.Dialog;
using EvreMex.Tool;
using EvreMex.Exchange;

namespace EvreMex.Component
{
    /// <summary>
    /// 讀取檔案使用委派
    /// </summary>
    /// <param name="path"></param>
    public delegate byte[] LoadFileHandler(string path);

    /// <summary>
    /// 讀取字串使用委派
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public delegate string LoadStringHandler(string path);
}
