/*
 * Window for naming, creating or deleting an editor folder. ShowViewer fills it from an existing
 * tile, while opening it directly leaves it empty, so that saving creates a new folder under the
 * current one. Show clears the fields, and ShowViewer sets them only after UI.ShowWindow returns.
 */
using UnityEngine;

public class EditorFolderViewer : BaseWindow {
    public UILabel FolderName;
    public GameObject DeleteButton;

    public EditorFolder Folder;
    public EditorFolderItem FolderItem;

    public static void ShowViewer(EditorFolderItem folderItem)
    {
        if (folderItem == null || folderItem.Folder == null)
            return;

        var viewer = UI.ShowWindow("EditorFolderViewer", true) as EditorFolderViewer;
        viewer.Folder = folderItem.Folder;
        viewer.FolderName.text = folderItem.Folder.Name;
        // The folder with Id 0 gets no delete button.
        viewer.DeleteButton.SetActive(folderItem.Folder.Id != 0);
        viewer.FolderItem = folderItem;
    }

    public override void Show()
    {
        base.Show();
        Folder = null;
        FolderItem = null;
        DeleteButton.SetActive(false);
    }

    public void SaveFolder()
    {
        // With no folder set, saving creates one under the current folder, or under parent 0 at
        // the root, and adds it to the shared list.
        if (Folder == null)
        {
            Folder = new EditorFolder();
            Folder.ParentId = EditorScreen.CurrentFolder == null ? 0 : EditorScreen.CurrentFolder.Id;
            EditorScreen.Folders.Add(Folder);
        }
        Folder.Name = FolderName.text;
        Folder.Save();

        if (FolderItem != null)
            FolderItem.Name.text = FolderName.text;

        this.Hide();
    }

    public void DeleteFolder()
    {
        // Expects Folder to be set; only ShowViewer does that.
        Folder.Remove();
        this.Hide();
    }
}
