// Stand-in for ShellDll's ShellBrowser: the shell namespace that a Browser shows. Here the
// namespace is the file system, which needs no state, so the Setup files only create one.
namespace ShellDll
{
    public class ShellBrowser
    {
    }
}
