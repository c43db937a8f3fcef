/*
 * Reads local files one at a time from queued requests. ReadText and ReadBytes only append a
 * FileReadRequest to a static list; Update starts the Read coroutine whenever the list is
 * non-empty and no read is in progress, and the requesting flag keeps reads from overlapping. Each
 * read hands the file contents, as a string or a byte array, to the request's IFileReadResponse
 * and then removes the request.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TeltaNix.Network;
using TeltaNix.Manager;
using TeltaNix.Utils;

namespace TeltaNix.Utils
{
    /// <summary>
    /// One queued read: the folder and the file name are joined with Path.Combine, and type selects
    /// text or bytes.
    /// </summary>
    public class FileReadRequest
    {
        public string parentPath;
        public string fileName;
        public IFileReadResponse response;

        public Type type;
    }

    public class FileReader : Singleton<FileReader>
    {

        #region private reference
        private bool isReady;

        /// <summary>
        /// Static, so the queue is shared by every FileReader and outlives any one instance.
        /// </summary>
        private static List<FileReadRequest> requests = new List<FileReadRequest>();
        /// <summary>
        /// Set for the whole of Read, so that Update starts at most one coroutine at a time.
        /// </summary>
        private bool requesting = false;
        private int nextItem = 0;
        #endregion

        protected override void Awake()
        {
            base.Awake();
            isReady = true;
        }

        private void Update()
        {
            if (requests.Count > 0 && !requesting)
            {
                FileReadRequest readRequest = FetchRequest();
                if (readRequest != null) {
                    StartCoroutine(Read(readRequest));
                }
            }
        }

        #region public methods
        public bool IsReady()
        {
            return isReady;
        }

        public void ReadText(string parentPath, string fileName, IFileReadResponse response)
        {
            AddRequest(parentPath, fileName, response, typeof(string));
        }

        public void ReadBytes(string parentPath, string fileName, IFileReadResponse response)
        {
            AddRequest(parentPath, fileName, response, typeof(byte[]));
        }
        #endregion

        #region private methods
        private void AddRequest(string parentPath, string fileName, IFileReadResponse response, Type type){
            FileReadRequest request = new FileReadRequest();
            request.parentPath = parentPath;
            request.fileName = fileName;
            request.response = response;
            request.type = type;
            requests.Add(request);
        }

        private FileReadRequest FetchRequest()
        {
            for (int i = 0; i < requests.Count; ++i)
            {
                // Entries are removed after every read, so the cursor can point past the end of
                // the list and is wrapped back to 0.
                if (nextItem >= requests.Count)
                {
                    nextItem = 0;
                }
                FileReadRequest item = requests[nextItem];
                if (item != null)
                {
                    nextItem = i + 1;
                    return item;
                }
            }
            return null;
        }

        private IEnumerator Read(FileReadRequest readRequest)
        {
            requesting = true;
            string filePath = Path.Combine(readRequest.parentPath, readRequest.fileName);
            if(filePath.Contains("://")){
                yield return new WaitForEndOfFrame();
            }
            else{
                // The file is read synchronously within this frame; a missing file is logged, and
                // its response is never called.
                if (File.Exists(filePath)){
                    if (readRequest.response != null)
                    {
                        if (readRequest.type == typeof(string))
                        {
                            readRequest.response.OnFileRead(File.ReadAllText(filePath));
                        }
                        else if (readRequest.type == typeof(byte[]))
                        {
                            readRequest.response.OnFileRead(File.ReadAllBytes(filePath));
                        }
                    }
                }else{
                    Debug.LogError("Cannot find file [" + filePath + "]");
                }
            }
            // Runs on every path, including a missing file, so a failed request is dropped rather
            // than retried.
            RemoveRequest(readRequest);
            requesting = false;
        }

        private void RemoveRequest(FileReadRequest readRequest){
            requests.Remove(readRequest);
        }
        #endregion

    }
}
