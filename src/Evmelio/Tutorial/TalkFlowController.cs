/*
 * Pairs each dialogue line with one image. OpenTalkFlow records the images and their original
 * parent, initializes the TalkController with OnTalkFlowFinished as the end callback and Next as
 * the in-between callback, then calls Next to show the first image. Each later line therefore
 * activates the next image. When the dialogue ends, the images are returned to their parent and
 * deactivated before the caller's callback runs.
 */
namespace Evmelio.Tutorial
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class TalkFlowController : MonoBehaviour
    {
        private string Name;
        private GameObject[] ImageObjects = new GameObject[0];
        private string[] Dialogues = new string[0];
        private int index = 0;
        private UnityAction EndCallback;
        private Transform ImageObjectsParent;
        private TalkController talkController;

        public void OpenTalkFlow(string name,
                                 GameObject[] listImages,
                                 string[] dialogues,
                                 UnityAction endCallback,
                                 TalkController talkController)
        {
            this.Name = name;
            this.Dialogues = dialogues;
            this.ImageObjects = listImages ?? new GameObject[0];
            this.index = 0;
            this.EndCallback = endCallback;
            if (this.ImageObjects != null && this.ImageObjects.Length > 0)
            {
                // The first image's parent serves as the home for all images, since Initialize
                // moves them under the talk controller's RootImages.
                this.ImageObjectsParent = this.ImageObjects[0].transform.parent;
            }
            this.talkController = talkController;
            this.talkController.Initialize(Name, Dialogues, OnTalkFlowFinished, this.ImageObjects, Next);
            Next();
        }

        void OnTalkFlowFinished()
        {
            UnityAction callback = this.EndCallback;
            this.EndCallback = null;
            for (int i = 0; i < ImageObjects.Length; i++)
            {
                ImageObjects[i].transform.SetParent(this.ImageObjectsParent);
                ImageObjects[i].SetActive(false);
            }
            if (callback != null)
                callback();
        }

        public void Next()
        {
            if (index < ImageObjects.Length)
            {
                Show();
                index++;
            }
        }

        void Show()
        {
            for (int i = 0; i < ImageObjects.Length; i++)
            {
                if (i == index)
                {
                    if (ImageObjects[i].transform.childCount > 0)
                    {
                        talkController.ShowImageRoot();
                    }
                    ImageObjects[i].gameObject.SetActive(true);
                }
                else
                {
                    ImageObjects[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
