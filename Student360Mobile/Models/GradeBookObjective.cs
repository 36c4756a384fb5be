/*
 * Models a gradebook objective within a level and parent-id hierarchy, with its standards-based
 * scores. It implements IComparable so that lists of objectives can be sorted by their SortBy
 * text.
 */
using System;
using System.Collections.Generic;

namespace Student360Mobile.Models
{
    public class GradeBookObjective : IComparable
    {
        public int AssignmentId { get; set; }
        public int Id { get; set; }
        public int Level { get; set; }
        public int ParentId { get; set; }
        public string SortBy { get; set; }
        public string Standard { get; set; }
        public List<StandardsBasedScore> StandardsBasedScores { get; set; }

        /// <summary>
        /// Compares SortBy strings with the current culture's rules, so sorting arranges objectives
        /// by that text. For example, "A2" sorts before "B1".
        /// </summary>
        public int CompareTo(object obj)
        {            
            GradeBookObjective sScore = obj as GradeBookObjective;
            return this.SortBy.CompareTo(sScore.SortBy);
        }
    }
}
