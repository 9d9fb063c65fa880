using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
   /// <summary>
   /// Profile storage used by OptionsDialog. Implementations decide where profiles live.
   /// </summary>
   [ComVisible(false)]
    public interface IOptionsProfiles
    {
        // With help of this interface user can get profile name or empty string
        // if no profile exists at specified index. E.i.:
        // <code>
        // return profileList.getItemData(index);
        // return null;
        // </code>
        string GetProfileNameAt(int index);


        // With help of this interface user can specify how to retrieve profile:
        // here also should be supplied code that will update OptionsDialog with
        // retrieved values. This code shouldn't contain calls to application(Program)
        // E.i.:
        // <code>
        // ProfileInfo profile = GetProfile(name);
        // if( profile != null )
        // optionsDialog.Update(profile);
        // </code>
        void ProfileToOptions(string profileName, OptionsDialog optionsDialog);


        // With help of this interface user can specify how to add one more
        // profile(to some list). E.g.:
        // <code>
        // profileList.addItem(optionsToProfile(optionsDialog);
        // </code>
        void AddProfile(OptionsDialog optionsDialog);


        // With help of this interface user can specify how to replace some profile
        // by new data of active profile(OptionsDialog.ActiveProfileName).
        // E.g.:
        // <code>
        // Remove(getActiveProfile());
        // AddProfile(optionsDialog);
        // </code>
        void ReplaceProfile(OptionsDialog optionsDialog);


        // With help of this interface user can specify how to remove some profile.
        // E.g.:
        // <code>
        // ProfileInfo profile = GetProfile(name);
        // if( profile != null )
        //    profileList.remove(profile);
        // </code>
        void RemoveProfile(string name);


        // With help of this interface user can specify how to rename some profile.
        // E.g.:
        // <code>
        // ProfileInfo profile = GetProfile(name);
        // if( profile != null )
        //    profileList.remove(profile);
        // profile.Name = newName;
        // profileList.addItem(profile);
        // </code>
        void RenameProfile(string oldName, string newName);
    }
}
