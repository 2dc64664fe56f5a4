/*
 * Checks whether this build is out of date against a version string downloaded in Awake, and shows
 * a notice canvas if it is. GetText waits for the request and keeps the text only on success,
 * logging the error otherwise. It disposes the request and always calls Checker, which does
 * nothing when no text arrived. Versions are dotted numbers compared part by part as integers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class buildversion : MonoBehaviour {
    private byte[] results;
    private TextMeshProUGUI TMP_text;
    public TextMeshProUGUI BuildCheckTMP_text;
    public string Build_day;
    private float build_day_new;
    private UnityWebRequest www;
    public GameObject buildCanvas;
    public GameObject button;
    public GameObject[] etc;
    private int j;
    private string result;
    private bool set;


    private void Awake() {
        TMP_text = GetComponentInChildren<TextMeshProUGUI>();
        StartCoroutine(GetText());
    }

    private void Start() {
    }

    private System.Collections.IEnumerator GetText() {
        www = UnityWebRequest.Get("https://updates.example/version/3dx_01.ver");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        }
        else {
            result = www.downloadHandler.text;
            results = www.downloadHandler.data;
        }
        www.Dispose();

        Checker();
    }

    private void Checker() {
        if (string.IsNullOrEmpty(result)) {
            return;
        }

        var build_ver1 = Version(result);
        var build_ver2 = Version(Application.version);
        // Only the first three parts are compared, so both version strings need at least three
        // parts.
        if ((build_ver1[0] == build_ver2[0]) && (build_ver1[1] == build_ver2[1]) && (build_ver1[2] == build_ver2[2])) {
            BuildCheckTMP_text.text = "";
            buildCanvas.SetActive(false);
        }
        else {
            // Parts are walked from the left. A remote part lower than the local one hides the
            // notice and stops. Otherwise the notice is shown, and a higher remote part ends the
            // walk. Example: remote 1.3.0 and local 1.2.5 show it at part 0 and stop at part 1.
            // Remote 1.2.0 and local 1.3.0 show it at part 0, then hide it at part 1.
            for (var i = 0; i < build_ver1.Length; i++) {
                if (build_ver1[i] < build_ver2[i]) {
                    BuildCheckTMP_text.text = "";
                    buildCanvas.SetActive(false);
                    return;
                }

                Debug.Log(build_ver1[i] + "::" + build_ver2[i]);

                buildCanvas.SetActive(true);
                BuildCheckTMP_text.text = "This App is the old verison.";
                set = true;

                if (build_ver1[i] > build_ver2[i]) {
                    return;
                }
            }
        }
    }

    private int[] Version(string version) {
        Debug.Log(version);

        var val = version.Split('.');
        var num = new int[val.Length];

        for (var k = 0; k < val.Length; k++) {
            // int.Parse accepts surrounding whitespace, such as a trailing newline, but throws on
            // any other non-digit text.
            num[k] = int.Parse(val[k]);
        }

        return num;
    }
}
