/*
 * Repository contract that extends the public git queries and is marked as a service contract:
 * initialization and remotes, staging and commits, push, pull and hard reset, history, content,
 * changes and diffs by sha, and file or directory edits that commit in one call. Almost every
 * member is marked Browsable(false), so consumers that honor that attribute hide them;
 * GitBundlePath and HeadSha are not marked.
 */
using PowerShellUniversal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceModel;

namespace UniversalAutomation
{
    [ServiceContract]
    public interface IGitService : IPublicGitService
    {
        [Browsable(false)]
        void StageAndCommit(Identity identity);
        [Browsable(false)]
        bool Exists();
        [Browsable(false)]
        void Initialize();
        [Browsable(false)]
        void Add(string path);
        [Browsable(false)]
        void StageAll();
        [Browsable(false)]
        void Stage(string path);
        /// <summary>
        /// Commit and every AndCommit method return a string, while Add, Stage and StageAll return
        /// nothing.
        /// </summary>
        [Browsable(false)]
        string Commit(string message, string author);
        [Browsable(false)]
        string RepositoryBasePath { get; }
        string GitBundlePath { get; }
        string HeadSha { get; }
        [Browsable(false)]
        bool HasRemote();
        [Browsable(false)]
        void AddRemote(string name, string url);
        [Browsable(false)]
        void ResetHard();
        [Browsable(false)]
        void Push();
        [Browsable(false)]
        void Pull();
        [Browsable(false)]
        bool IsConflicted();
        [Browsable(false)]
        IEnumerable<ScriptHistory> GetFileHistory(string path);
        [Browsable(false)]
        string GetFileContentAtCommit(string path, string sha);
        [Browsable(false)]
        IEnumerable<GitChange> GetChangesSinceCommit(string sha);
        [Browsable(false)]
        IEnumerable<GitChange> GetChanges(string sha);
        [Browsable(false)]
        IEnumerable<GitChange> GetAllFiles();
        [Browsable(false)]
        string WriteFileAndCommit(string path, string content, string message, string committer);
        [Browsable(false)]
        string GetFileContent(string path);
        [Browsable(false)]
        bool FileExists(string path);
        [Browsable(false)]
        string DeleteFileAndCommit(string path, string message, string committer);
        [Browsable(false)]
        bool DirectoryExists(string path);
        [Browsable(false)]
        string CreateDirectoryAndCommit(string path, string message, string committer);
        [Browsable(false)]
        string DeleteDirectoryAndCommit(string path, string message, string committer);
        /// <summary>
        /// Both GetDiff overloads return two strings as a Tuple; this one takes a sha and the next
        /// does not.
        /// </summary>
        [Browsable(false)]
        Tuple<string, string> GetDiff(string path, string sha);
        [Browsable(false)]
        Tuple<string, string> GetDiff(string path);
        [Browsable(false)]
        void UpdateRemote();
        /// <summary>
        /// params allows Checkout("a.ps1", "b.ps1") or a single array; calling with no paths passes
        /// an empty array.
        /// </summary>
        [Browsable(false)]
        void Checkout(params string[] paths);
    }
}
