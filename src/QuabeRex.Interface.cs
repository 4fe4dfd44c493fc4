// The company library's interface layer: Utils.cs imports it, nothing in the game uses a type of it.
namespace QuabeRex.Interface
{
}
