/*
 * Packs app, cmd and param strings into an object whose JsonString gives, for example,
 * {"app":"a","cmd":"b","param":"c"}.
 */
using Newtonsoft.Json;

namespace Ebook.Adapter.MiniServer
{
    public class AnBrowserParam
    {
        public AnBrowserParam()
        { }
        public AnBrowserParam(string s_app, string s_cmd, string s_param)
        {
            app = s_app;
            cmd = s_cmd;
            param = s_param;
        }

        public string app { get; set; }
        public string cmd { get; set; }
        public string param { get; set; }

        /// <summary>
        /// JsonIgnore keeps this property out of the JSON it produces.
        /// </summary>
        [JsonIgnore]
        public string JsonString { get { return JsonConvert.SerializeObject(this); } }
    }
}
