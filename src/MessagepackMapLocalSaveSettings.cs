/*
 * Plugs MessagePack into the base local-save settings. Both directions get the serializer for T
 * with the same flag, so saved bytes are read back with matching settings.
 */
using TalsaRa;



/// <summary>

/// MessagePack でローカル保存する設定

/// </summary>

public class MessagepackMapLocalSaveSettings : TalsaRaLocalSaveSettings

{

    protected override T Deserialize<T>(byte[] data)

    {

        return DalnomexMessagepackSerializer.Get<T>(true).UnpackSingleObject(data);

    }



    protected override byte[] Serialize<T>(T dto)

    {

        return DalnomexMessagepackSerializer.Get<T>(true).PackSingleObject(dto);

    }

}
