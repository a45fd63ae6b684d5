using I2.Loc;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class AutoLocalizationI2 : MonoBehaviour
{
    public bool autoId = false;
    public int id = 0;
    public int idTextOffset = 0;
    public List<LocalizedText> localizedTexts;

    void Awake()
    {
        if(autoId && GetComponent<IdElement>() != null)
        {
            id = GetComponent<IdElement>().id;
        }

    }
    void OnEnable()
    {
        TextRefresh();
    }
    public void TextRefresh()
    {
        for (int i = 0; i < localizedTexts.Count; i++)
        {
            if (localizedTexts[i].localize)
            {
                string translationKey;

                if (localizedTexts[i].useId == true)
                {
                    translationKey = localizedTexts[i].table + "/" + localizedTexts[i].key + (id + idTextOffset).ToString();
                }
                else
                {
                    translationKey = localizedTexts[i].table + "/" + localizedTexts[i].key;
                }

                #if UNITY_EDITOR
                if (!Application.isPlaying) LocalizationManager.InitializeIfNeeded();
                #endif
                localizedTexts[i].localize.gameObject.SetActive(LocalizationManager.GetTranslation(translationKey) != null); //ESTO PARA QUE NO CASQUE SI NO ENCUENTRA UNA TRADUCCION
                localizedTexts[i].localize.SetTerm(translationKey);
                
            }

        }


    }

    [System.Serializable]
    public class LocalizedText
    {
        public Localize localize;
        public string table;
        public string key;
        public bool useId;
    }
}
