/*
 * Defines the Entity Framework context and the entities for students, grades and uploaded files.
 * It also defines the checkbox item and the rows-plus-total pair returned to AJAX callers. A
 * student stores its hobbies as a comma-separated id string in favors, and favorsValue expands
 * that string against the fixed list from Dal into checkbox items. gradName comes from the loaded
 * grade or is set directly, and neither it nor favorsValue is stored as a column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Security.Principal;
using System.Web;
using AjaxPro;

namespace WebApplication1
{
    public class CheckboxItem
    {
        private string _id;
        private string _name;
        private bool? _checked;

        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool? Checked
        {
            get
            {
                return _checked;
            }
            set
            {
                _checked = value;
            }
        }
    }
    public struct DataEntity
    {
        public object rows { get; set; }
        public int total { get; set; }

    }
    public class MyDb : DbContext
    {
        public DbSet<StudentsInfo> Students { get; set; }
        public DbSet<UploadFiles> Files { get; set; }
        public DbSet<Grad> grads { get; set; }
        //默认取复文字，这里请掉
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // With pluralization removed, each entity maps to a table named exactly after its
            // class.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
    public class StudentsInfo
    {
        #region 字段
        private List<CheckboxItem> _favorsValue;
        private string _gradName;
        #endregion
        public string name { get; set; }
        public int age { get; set; }
        [Key]
        public int stuNo { get; set; }
        public string loginName { get; set; }
        public string loginPwd { get; set; }
        //创建时间
        public DateTime? createDate { get; set; }
        public bool? isChecked { get; set; }

        [NotMapped]
        public List<CheckboxItem> favorsValue
        {
            get
            {
                // A list assigned through the setter takes priority. A computed list is never
                // stored, so each read without one builds a fresh list. For example, favors "1,3"
                // marks items 1 and 3 Checked true and leaves item 2 null. Ids are compared
                // exactly, so " 3" with a space matches nothing.
                if(_favorsValue!=null)
                    return _favorsValue;
                if (!string.IsNullOrEmpty(favors))
                {

                    var allList = new Dal().GetAllFavors();
                    string[] favorIds = favors.Split(',');
                    for (int k = 0; k < allList.Count; k++)
                        for (int l = 0; l < favorIds.Length; l++)
                        {
                            if (allList[k].id == favorIds[l])
                            { allList[k].Checked = true; continue; }

                        }
                    return allList;
                }
                else
                {
                    return new Dal().GetAllFavors();
                }
            }
            set
            {
                _favorsValue = value;
            }
        }
        //多选数据库存id用，号隔开就行
        public string favors { get; set; }
        //外键
        public int? GradId { get; set; }
        /// <summary>
        /// Kept out of AjaxPro serialization, so clients see GradId and gradName instead of the
        /// grade object.
        /// </summary>
        [AjaxNonSerializable]
        [ForeignKey("GradId")]
        public Grad grad { get; set; }
        //外键对应数据
        [NotMapped]
        public string gradName
        {
            get
            {
                // A name set explicitly or cached by an earlier read is returned first. Otherwise
                // the name is read from grad and cached, or null is returned when no grade is
                // loaded.
                if (!string.IsNullOrEmpty(_gradName))
                    return _gradName;
                if (grad != null)
                {
                    _gradName =grad.gradName;
                    return grad.gradName;
                }
                return null;

            }
            set
            {
                _gradName = value;

            }
        }
    }
    public class UploadFiles
    {
        [Key]
        public int id { get; set; }
        public string fileName { get; set; }
        public string fullUrl { get; set; }
    }
    public class Grad
    {
        [Key]
        public int id { get; set; }
        public string gradName { get; set; }

    }
}
