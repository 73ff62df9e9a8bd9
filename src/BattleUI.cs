// The battle screens' namespace, which ChatSender names in a using directive; its classes are not in this part of the program.
namespace BattleUI
{
}
