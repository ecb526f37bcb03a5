/*
 * Models a user's permissions as a tree: modules hold business objects, and both levels hold
 * permissions with an allowed flag. Flat row shapes list the same permissions by module, by menu
 * form and by role. The tree nodes point back to their owners, so a permission knows its module
 * and business object and a business object knows its module. Every list starts empty, so a new
 * node can be filled without null checks.
 */
using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    // What a user may do, module by module and object by object (Security/Permissions.cs builds
    // and reads these), and the flat permission rows (the v*PermissionInfo shapes) it lists.

    public class SecurityStructureInfo
    {
        /// <summary>
        /// Top of the tree, starting empty.
        /// </summary>
        public List<ModuleUserInfo> Modules { get; set; } = new List<ModuleUserInfo>();
    }

    public class ModuleUserInfo
    {
        public Guid IdModule { get; set; }
        public Guid GuidModule { get; set; }
        public string ModuleKey { get; set; }
        public string Name { get; set; }
        public string PathModule { get; set; }
        public string TypeFullObject { get; set; }
        public List<BusinessObjectUserInfo> BusinessObjects { get; set; } = new List<BusinessObjectUserInfo>();
        public List<PermissionUserInfo> Permissions { get; set; } = new List<PermissionUserInfo>();
    }

    public class BusinessObjectUserInfo
    {
        public Guid IdBusinessObject { get; set; }
        public Guid GuidBusinessObject { get; set; }
        public string BusinessObjectKey { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Back-reference to the owning module. Together with the module's BusinessObjects list
        /// this makes the object graph cyclic, and any serializer that walks it must handle that.
        /// </summary>
        public ModuleUserInfo ModuleUser { get; set; }
        public List<PermissionUserInfo> Permissions { get; set; } = new List<PermissionUserInfo>();
    }

    public class PermissionUserInfo
    {
        public Guid IdPermission { get; set; }
        public Guid GuidPermission { get; set; }
        public string PermissionKey { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Whether the permission is granted. The keys below repeat the owners' keys, so a
        /// permission can be matched without walking up to its parents.
        /// </summary>
        public bool IsAllowed { get; set; }
        public string ModuleKey { get; set; }
        public string ObjectBusinessKey { get; set; }
        public ModuleUserInfo ModuleUser { get; set; }
        public BusinessObjectUserInfo BusinessObjectUser { get; set; }
    }

    public class vFullPermissionInfo
    {
        public bool Allowed { get; set; }
        public string ModuleKey { get; set; }
        public string PermissionKey { get; set; }
        public string PermissionName { get; set; }
        public Guid IdModule { get; set; }
        public Guid IdPermision { get; set; }
        public Guid IdRole { get; set; }
    }

    public class vModulesPermissionInfo
    {
        public Guid IdModule { get; set; }
        public string ModuleKey { get; set; }
        public string ModuleName { get; set; }
        public Guid IdPermission { get; set; }
        public string PathModule { get; set; }
        public string PermissionKey { get; set; }
        public string PermissionName { get; set; }
        public string TypeFullObject { get; set; }
    }

    public class vMenuFormPermissionInfo
    {
        public Guid IdForm { get; set; }
        /// <summary>
        /// Null when the form has no parent form.
        /// </summary>
        public Guid? ParentIdForm { get; set; }
        public Guid IdModule { get; set; }
        /// <summary>
        /// Nullable, so a menu form can be listed with no permission attached.
        /// </summary>
        public Guid? IdPermission { get; set; }
        public string FormKey { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string PermissionKey { get; set; }
    }

    public class vRoleModulePermissionInfo
    {
        public Guid IdModule { get; set; }
        public Guid IdPermission { get; set; }
        public Guid IdRole { get; set; }
        public string ModuleKey { get; set; }
        public string PathModule { get; set; }
        public string PermissionKey { get; set; }
        public string PermissionName { get; set; }
        public string Name { get; set; }
        public string RoleName { get; set; }
        /// <summary>
        /// Nullable here, unlike the bool flags in the tree, so a row can carry no decision at all.
        /// </summary>
        public bool? IsAllowed { get; set; }
    }
}
