// Hola_GameUI.cs opens this namespace; no type of this version is declared in it.
namespace BrariVex.Gun
{
}
