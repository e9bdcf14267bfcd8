/*
 * Shows download progress driven by messages. Start caches the labels and progress bar and hides
 * the view. OnMessage shows the view and updates its text, progress and an optional intro on
 * update messages, and destroys the view when the update completes.
 */
using UnityEngine;
using DG.Tweening;

namespace Framework
{
    public class LoadingView : View, IMessage
    {
        UILabel loadingText;
        UIProgressBar progressBar;

        UILabel lbDownloadIntro;
        UILabel lbDownloadIntroLabel;

        public LoadingView() { }

        void Start()
        {
            loadingText = transform.Find("LoadingText").GetComponent<UILabel>();
            progressBar = transform.Find("ProgressBar").GetComponent<UIProgressBar>();

            lbDownloadIntro = transform.Find("LbDownloadIntro").GetComponent<UILabel>();
            lbDownloadIntroLabel = lbDownloadIntro.transform.Find("Label").GetComponent<UILabel>();
            // The child label gets a fixed text looked up through UITextUtils.Get, while the
            // parent label's own text is set later from messages.
            lbDownloadIntroLabel.text = UITextUtils.Get("正在下载游戏资源...");
            this.gameObject.SetActive(false);
        }
        
        public void OnMessage(IEventData<string> message)
        {
            switch (message.eventKey)
            {
                case "update_message":
                case "update_failed":
                    // Failure messages carry the same payload shape and are shown the same way as
                    // progress messages.
                    EventData<string, string, float, string, string> msg = message.GetMessage<EventData<string, string, float, string, string>>();
                    loadingText.text = msg.eventData1;
                    progressBar.value = msg.eventData2;
                    // An empty third value leaves the intro as it was; once shown, it stays
                    // visible until the view is destroyed.
                    if (!string.IsNullOrEmpty(msg.eventData3))
                    {
                        lbDownloadIntro.text = msg.eventData3;                        
                        lbDownloadIntro.gameObject.SetActive(true);
                    }
                    this.gameObject.SetActive(true);
                    break;
                case "update_complete":
                    GameObject.Destroy(this.gameObject);
                    break;
            }
        }
    }
}
