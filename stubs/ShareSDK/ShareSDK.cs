// Stand-in for ShareSDK (cn.sharesdk.unity3d): a sharing service that reports every share as done.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    /// <summary>
    /// Share content and a sharing component that answers each request with Success at once;
    /// PlatformType has no members here, unlike ShareSDK, which names each platform it supports.
    /// </summary>
    public enum PlatformType
    {
    }

    public enum ContentType
    {
        Image = 2
    }

    public enum ResponseState
    {
        Success = 1,
        Fail = 2,
        Cancel = 3
    }

    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareContent
    {
        private readonly Hashtable content = new Hashtable();
        private readonly Dictionary<PlatformType, ShareContent> customize = new Dictionary<PlatformType, ShareContent>();

        public void SetText(string text) { content["text"] = text; }
        public void SetImagePath(string imagePath) { content["imagePath"] = imagePath; }
        public void SetTitle(string title) { content["title"] = title; }
        public void SetTitleUrl(string titleUrl) { content["titleUrl"] = titleUrl; }
        public void SetUrl(string url) { content["url"] = url; }
        public void SetSite(string site) { content["site"] = site; }
        public void SetSiteUrl(string siteUrl) { content["siteUrl"] = siteUrl; }
        public void SetShareType(int shareType) { content["type"] = shareType; }

        // Content used instead of this one when sharing to that platform.
        public void SetShareContentCustomize(PlatformType platform, ShareContent content)
        {
            customize[platform] = content;
        }

        internal Hashtable GetContent(PlatformType platform)
        {
            ShareContent custom;
            if (customize.TryGetValue(platform, out custom) && custom != this)
                return custom.GetContent(platform);
            return new Hashtable(content);
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        public EventHandler shareHandler;

        private int reqID;

        // Shares at once (no editor is shown) and reports Success, with the shared content, to shareHandler.
        public int ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            reqID++;
            Hashtable data = content.GetContent(platform);
            if (shareHandler != null)
                shareHandler(reqID, ResponseState.Success, platform, data);
            return reqID;
        }
    }
}
