/*
 * Builds one start-tower-story API request from the constructor and runs it at once, keeping the
 * returned DTO as the connection's response.
 */
using Dalnomex.Api;

namespace Network
{
public class StoryStartTowerConnection : AbstractDalnomexApiConnection<StoryStartTowerResponseDto>
{
    public StoryStartTowerConnection(string towerStoryId, ConnectionSuccess OnSuccess)
        : base(OnSuccess)
    {
        AddApiMethod(StoryStartTowerRequest.CreateAPI(
            towerStoryId, dto => { _ResponseDto = dto; }, 1)
        );

        Execute(true, false);
    }
}
}
