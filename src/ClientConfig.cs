/*
 * Parses the client configuration JSON into version, force-update and store fields, plus the asset
 * name and description-to-name map of the one language matching langSelect. All work happens in
 * the constructor in two passes. The first pass scans top-level keys, sets the scalar fields and
 * remembers the listLang array. The second walks that array and stops at the first entry whose
 * lang equals langSelect. Unknown keys are ignored, and any exception ends parsing silently,
 * keeping whatever fields were already set.
 */
using System.Collections.Generic;

public class ClientConfig{
    public int versionAssets;
    public Dictionary<string, string> mapDesToName;
    public string assetName = string.Empty;
    public bool isForceUpdate;
    public string versionClientNew;
    public string androidStore;
    public ClientConfig(JSONObject jsonData, string langSelect){
        isForceUpdate = false;
        // Everything below runs under one catch-all. For example, a duplicate des makes
        // Dictionary.Add throw, leaving mapDesToName holding only the entries added before it.
        try
        {
            JSONObject listLangValue = null;
            for (int i = 0; i < jsonData.list.Count; i++)
            {
                string key = jsonData.keys[i];
                JSONObject val = jsonData.list[i];
                if (key == "versionAssets")
                {
                    // The numeric value is cast to int, dropping any fraction, so 3.0 becomes 3.
                    versionAssets = (int)val.n;
                }
                else if (key == "listLang")
                {
                    listLangValue = val;
                }
                else if (key == "isForceUpdate"){
                    isForceUpdate = val.b;
                }
                else if (key == "versionClientNew")
                {
                    versionClientNew = val.str;
                }
                else if (key == "androidStore"){
                    androidStore = val.str;
                }

            }
            if (listLangValue != null)
            {
                foreach (JSONObject langItem in listLangValue)
                {
                    string lang = string.Empty;
                    string assetNameTemp = string.Empty;
                    JSONObject dataValue = null;
                    for (int i = 0; i < langItem.list.Count; i++)
                    {
                        string key = langItem.keys[i];
                        JSONObject val = langItem.list[i];
                        if (key == "lang")
                        {
                            lang = val.str;
                        }
                        else if (key == "assetName")
                        {
                            assetNameTemp = val.str;
                        }
                        else if (key == "data")
                        {
                            dataValue = val;
                        }
                    }

                    // If no entry matches, assetName stays empty and mapDesToName stays null, so
                    // callers must handle both.
                    if (lang == langSelect)
                    {
                        assetName = assetNameTemp;
                        mapDesToName = new Dictionary<string, string>();
                        JSONObject dataLang = dataValue;

                        foreach (JSONObject langItemInfo in dataLang)
                        {
                            string des = string.Empty;
                            string nameVal = string.Empty;
                            // A missing des or name key leaves that side as an empty string, so
                            // two entries without des collide on the empty key.
                            for (int i = 0; i < langItemInfo.list.Count; i++)
                            {
                                string key = langItemInfo.keys[i];
                                JSONObject val = langItemInfo.list[i];
                                if (key == "des")
                                {
                                    des = val.str;
                                }
                                else if (key == "name")
                                {
                                    nameVal = val.str;
                                }
                            }
                            mapDesToName.Add(des, nameVal);
                        }
                        break;
                    }
                }
            }
        }
        catch(System.Exception){

        }
    }
}
