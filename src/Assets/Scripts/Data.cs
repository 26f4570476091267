/*
 * Keeps the game's persistent state in the static Saved instance s, stored as XML in a file under
 * persistentDataPath. The first Awake loads it once per process. If the file is missing or cannot
 * be read, defaultData from the inspector is used and written out at once. Save is static so other
 * scripts call it after they change s.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class Data : MonoBehaviour
{
    /// <summary>
    /// Static so later scene loads, each with a new Data component, do not reload the file and
    /// overwrite the state in memory.
    /// </summary>
    static bool notLoaded = true;
    public Saved defaultData;
    public static Saved s;

     void Awake()
    {
        if (notLoaded)
        {
            Load();
            notLoaded = false;
        }
    }

    public void Load()
    {
        if (!File.Exists(Application.persistentDataPath + "/x1v0k6uerf.cf"))
        {
            s = defaultData;
            Save();
            return;
        }
        // Only InvalidOperationException is caught, which XmlSerializer uses to wrap malformed
        // XML. Other errors, such as IO failures, propagate.
        try
        {
            s = Deserialize<Saved>(File.ReadAllText(Application.persistentDataPath + "/x1v0k6uerf.cf"));
        }
        catch (InvalidOperationException)
        {
            s = defaultData;
            Save();
            return;
        }
        // Both a null name and an empty name become "Player".
        if(s.name == null)
        {
            s.name = "Player";
        }
        if(s.name == string.Empty)
        {
            s.name = "Player";
        }
        // Fills in the achievement arrays for saves that lack them.
        s.Check();
    }

    public static string SerializeToString(object obj)
    {
        StringBuilder sb = new StringBuilder();
        XmlSerializer serializer = new XmlSerializer(obj.GetType());

        using (TextWriter textWriter = new StringWriter(sb))
        {
            serializer.Serialize(textWriter, obj);
        }

        return sb.ToString();
    }

    public static T Deserialize<T>(string xml)
    {
        T retval = default(T);

        XmlSerializer serializer = new XmlSerializer(typeof(T));

        using (TextReader textReader = new StringReader(xml))
        using (XmlReader xmlReader = XmlReader.Create(textReader))
        {
            retval = (T)serializer.Deserialize(xmlReader);
        }

        return retval;
    }

    public static void Save()
    {

        Debug.Log("Save");
        File.WriteAllText(Application.persistentDataPath + "/x1v0k6uerf.cf", SerializeToString(s));

    }
}
[Serializable]
public class Saved
{
    public string name = "Player";

    public int coins;
    public int best;
    public int selected;
    public int playedGames;
    public int interstial;
    public int gift;

    public bool sound;
    public bool isFirst;

    public bool auth;

    /// <summary>
    /// There are 30 slots. AchievementController uses flags 0 to 14 and counters 0, 1 and 5.
    /// </summary>
    public bool[] achievements = new bool[30];
    public float[] achievementData = new float[30];

    public SavedCar[] cars;

    public Saved()
    {
        
    }

    public void Check()
    {
        // When achievements is present, achievementData is left as it is.
        if (achievements != null)
            return;
        Debug.Log("Noua versiune la serializare, completam");
        achievements = new bool[30];
        achievementData = new float[30];
    }
}

[System.Serializable]
public class SavedCar
{
    public string name;
    public int price;
}
