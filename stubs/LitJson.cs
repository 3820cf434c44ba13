// Stand-in for LitJson, which NuGet does not serve: only `using LitJson;` lines name it, so the namespace is empty.
namespace LitJson
{
}
