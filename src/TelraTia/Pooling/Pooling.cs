// The namespace of the maker's object pools. Files of src name it in a using line but call nothing of it yet,
// so it is declared empty.
namespace TelraTia.Pooling
{
}
