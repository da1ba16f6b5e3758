/*
 * Holds everything one HTTP job needs: URL, method, retry count, timeout, the receiver for
 * results, headers and a body. A body is either raw bytes from setPostParam or a lazily created
 * WWWForm from addPostParam, and requestData prefers the raw bytes. addMethodInfo turns the method
 * into headers and a non-empty POST body; because it reads the body, the body setters must run
 * before it for its choices to reflect them.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace WebClient {

    public class HttpJobParam
    {
        public string url_;
        public UnityEngine.WWWForm form_;
        public byte[] post_data_;
        public MethodType method_;
        public int retry_;
        public int timeOut_;
        public HttpReceiveInterface receive_;
        public Dictionary<string, string> headers_ = new Dictionary<string, string>();

        public HttpJobParam(string url, MethodType method, HttpReceiveInterface receive, int retry = 5, int timeOut = 10000)
        {
            url_ = url;
            receive_ = receive;
            retry_ = retry;
            timeOut_ = timeOut;
            method_ = method;
        }

        public byte[] requestData
        {
            get
            {
                // Raw bytes win when both kinds are set; null means there is no body at all.
                if (post_data_ != null)
                {
                    return post_data_;
                }
                if (form_ != null)
                {
                    return form_.data;
                }
                return null;
            }
        }

        private void formExistingConfirmation()
        {
            if (form_ == null)
            {
                form_ = new UnityEngine.WWWForm();
            }
        }

        public void addPostParam(string key, int value)
        {
            // Numbers go into the form as their ToString text.
            addPostParam(key, value.ToString());
        }
        public void addPostParam(string key, long value)
        {
            addPostParam(key, value.ToString());
        }

        public void addPostParam(string key, string value)
        {
            formExistingConfirmation();
            form_.AddField(key, value);
        }

        public void setPostParam(string text)
        {
            post_data_ = Encoding.UTF8.GetBytes(text);
        }

        public void addHeader(string key, string value)
        {
            // The first value for a key is kept; later adds of the same key are ignored.
            if (!headers_.ContainsKey(key))
            {
                headers_.Add(key, value);
            }
        }

        public void addMethodInfo()
        {
            switch (method_)
            {
                case MethodType.GET:
                    break;

                case MethodType.POST:
                    formExistingConfirmation();

                    // An empty POST gets a dummy form field so the request still has a body.
                    if (form_.data == null || form_.data.Length == 0)
                    {
                        if (post_data_ == null || post_data_.Length == 0)
                        {
                            addPostParam("dummy", "dummy");
                        }
                    }
                    // The JSON Content-Type is added before the form headers are copied, so for a
                    // raw body it takes precedence over the form's own Content-Type, which
                    // addHeader then skips.
                    if (post_data_ != null)
                    {
                        addHeader("Content-Type", "application/json");
                    }

                    foreach (var keyValuePair in form_.headers)
                    {
                        addHeader(keyValuePair.Key, keyValuePair.Value);
                    }
                    break;

                case MethodType.PUT:
                    // PUT, DELETE and HEAD only add an override header; method_ itself is
                    // unchanged.
                    addHeader("X-HTTP-Method-Override", "PUT");
                    break;

                case MethodType.DELETE:
                    addHeader("X-HTTP-Method-Override", "DELETE");
                    break;

                case MethodType.HEAD:
                    addHeader("X-HTTP-Method-Override", "HEAD");
                    break;
            }
        }

    }
}
