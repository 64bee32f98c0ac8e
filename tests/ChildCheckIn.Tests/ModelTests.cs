using ChildCheckIn.Models;
using Xunit;

namespace ChildCheckIn.Tests
{
    public class ModelTests
    {
        [Fact]
        public void ClassModel_AgeRange_ReadsAndSetsTheAgeBounds()
        {
            var model = new ClassModel { ClassRangeType = ClassRangeType.Age, FromAgeOrGrade = 3, ToAgeOrGrade = 5 };

            Assert.Equal(3, model.FromAge);
            Assert.Equal(5, model.ToAge);
            Assert.Equal(GradeType.Kindergarten, model.FromGrade);
            model.FromAge = 4;
            Assert.Equal(4, model.FromAgeOrGrade);
        }

        [Fact]
        public void ClassModel_GradeRange_ReadsAndSetsTheGradeBounds()
        {
            var model = new ClassModel { ClassRangeType = ClassRangeType.Grade, FromAgeOrGrade = 1, ToAgeOrGrade = 3 };

            Assert.Equal(GradeType.First, model.FromGrade);
            Assert.Equal(GradeType.Third, model.ToGrade);
            Assert.Equal(0, model.FromAge);
            model.ToGrade = GradeType.Fifth;
            Assert.Equal(5, model.ToAgeOrGrade);
        }

        [Fact]
        public void ChildModel_RaisesNeedsBadgePrintedChangedEvent_OnlyWhenTheFlagChanges()
        {
            var child = new ChildModel();
            int raised = 0;
            child.NeedsBadgePrintedChangedEvent += (sender, e) => raised++;

            child.NeedsBadgePrinted = true;
            child.NeedsBadgePrinted = true;
            child.NeedsBadgePrinted = false;

            Assert.Equal(2, raised);
        }
    }
}
