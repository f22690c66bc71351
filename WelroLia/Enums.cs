namespace WelroLia
{
    // Written into the metadata files by name.
    public enum ItemTypes { File, Folder }

    public enum ChangeTypes { Added, Changed, Removed }
}
