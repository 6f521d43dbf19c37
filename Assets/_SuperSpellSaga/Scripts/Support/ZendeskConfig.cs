/*
 * Plain holder of the URL, app id and client id that ZendeskImpl passes to ZDKConfig.Initialize.
 */
namespace Assets._SuperSpellSaga.Scripts.Support
{

    public class ZendeskConfig
    {

        public string Url;
        public string AppId;
        public string ClientId;

    }

}
