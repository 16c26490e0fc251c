using MsgPack.Serialization;
namespace Dalnomex.Api
{
}
