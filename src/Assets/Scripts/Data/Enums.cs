namespace Enums
{
}
