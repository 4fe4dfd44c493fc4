// Stand-in for the MovementEffects add-on (More Effective Coroutines): src/ imports the namespace and uses none of it.
namespace MovementEffects
{
}
