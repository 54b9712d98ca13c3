/*
 * Declares VoidDelegate, a callback type taking no arguments and returning nothing.
 */
namespace Gaple.Table
{
    public delegate void VoidDelegate();

}
