/*
 * Keeps the local high-score collection and moves it between memory and an XML file in title
 * storage. Loading and saving both need storage to be connected. When it is not, each asks the
 * storage service to mount and returns, so callers retry on later frames. Saving is refused until
 * a load has finished or storage is disabled, because a save overwrites the file with the
 * collection in memory. Other code sets HighScoreSaveRequired when scores change, and a successful
 * save clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ThraeX.Storage;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;

namespace RockBlaster
{
    public class HighScoreService : IHighScoreService
    {
        #region Instance Variables
        private List<HighScoreCollection> highScoreCollections;
        private int numberOfEntriesInHighScoreTable;
        private string highScoreFileName;
        private IStorageService storageService;
        #endregion

        #region Constructors
        public HighScoreService(int numberOfEntries, string highScoreFileName, IStorageService storageService)
        {
            // Starts as an empty collection, which a successful load replaces.
            this.LocalHighScoreCollection = new HighScoreCollection(GameConstants.LOCAL_HIGH_SCORE_MODE, numberOfEntries);

            this.highScoreCollections = new List<HighScoreCollection>();
            this.highScoreFileName = highScoreFileName;
            this.numberOfEntriesInHighScoreTable = numberOfEntries;
            this.storageService = storageService;
            this.HighScoresLoaded = false;
            this.HighScoreSaveRequired = false;
        }
        #endregion

        #region File System Operations
        private bool SaveHighScoreFileToDisk()
        {
            bool fileSaved = false;

            // Returns false without writing when storage is not yet connected.
            if (this.CanAccessHighScoresFromDisk)
            {
                StorageContainer container = this.storageService.OpenStorageContainerForTitleStorage();

                string filePath = Path.Combine(container.Path, this.highScoreFileName);
                FileStream fileStream = null;
                try
                {
                    // FileMode.Create replaces any existing file.
                    fileStream = new FileStream(filePath, FileMode.Create);
                    XmlSerializer serializer = new XmlSerializer(typeof(HighScoreCollection));
                    serializer.Serialize(fileStream, this.LocalHighScoreCollection);

                    fileSaved = true;

                    // Cleared only after the whole collection is written.
                    this.HighScoreSaveRequired = false;
                }
                catch
                {
                    throw;
                }
                finally
                {
                    if (fileStream != null)
                        fileStream.Close();
                    // The container is disposed whether or not serialization threw.
                    container.Dispose();
                }
            }
            else
            {
                // A mount is requested only when the service is idle (Available) or its last
                // request Failed.
                if (storageService.RequestStatus == StorageRequestState.Available ||
                    storageService.RequestStatus == StorageRequestState.Failed)
                {
                    this.storageService.MountTitleStorage();
                }
           }

            return fileSaved;
        }

        #endregion
        #region IHighScoreService Members
        public bool HighScoreSaveRequired { get; set; }

        public HighScoreCollection LocalHighScoreCollection { get; private set; }

        public bool CanAccessHighScoresFromDisk
        {
            get { return this.storageService.TitleStorageConnected; }
        }

        public bool HighScoresLoaded { get; private set; }

        public bool ErrorLoadingHighScores { get; private set; }

        public void ClearError()
        {
            ErrorLoadingHighScores = false;
        }

        public void LoadHighScoresFromStorage()
        {
            // With storage disabled there is nothing to load. Marking the scores loaded lets saves
            // proceed, and they then return true without writing.
            if (!this.storageService.Enabled)
            {
                this.HighScoresLoaded = true;
                return;
            }

            if (this.CanAccessHighScoresFromDisk)
            {
                StorageContainer container = this.storageService.OpenStorageContainerForTitleStorage();
                string filePath = Path.Combine(container.Path, this.highScoreFileName);

                // A missing file leaves the empty collection in place, and a call after a
                // completed load does not read the file again.
                if (File.Exists(filePath) && !this.HighScoresLoaded)
                {
                    FileStream fileStream;
                    try
                    {
                        fileStream = new FileStream(filePath, FileMode.Open);
                    }
                    catch
                    {
                        // An error opening the file goes on to the caller; the container is
                        // closed first.
                        container.Dispose();
                        throw;
                    }

                    try
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(HighScoreCollection));
                        this.LocalHighScoreCollection = (HighScoreCollection)serializer.Deserialize(fileStream);
                        fileStream.Flush();
                    }
                    catch
                    {
                        // A file that fails to deserialize keeps the current collection and only
                        // raises the error flag, which ClearError resets.
                        ErrorLoadingHighScores = true;
                    }
                    finally
                    {
                        fileStream.Close();
                    }
                }
                container.Dispose();
                // Set even when no file existed, so a first run can still save.
                this.HighScoresLoaded = true;
            }
            else
            {
                // HighScoresLoaded stays false here, so the caller must call again once storage
                // mounts.
                if (storageService.RequestStatus == StorageRequestState.Available ||
                    storageService.RequestStatus == StorageRequestState.Failed)
                {
                    this.storageService.MountTitleStorage();
                }
            }
        }

        public bool SaveHighScoresToStorage()
        {
            if (!this.storageService.Enabled)
            {
                return true;
            }


            if (!this.HighScoresLoaded)
            {
                // Saving now would write the empty starting collection over any stored scores.
                throw new InvalidOperationException("Cannot save high-scores to disk as high-scores have not been loaded.  Please ensure you have previously called LoadHighScores() before attempting to save.");
            }

            // False if storage was not yet connected and only a mount was requested.
            return SaveHighScoreFileToDisk();
        }
        #endregion
    }
}
