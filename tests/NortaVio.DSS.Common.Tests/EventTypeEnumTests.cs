using NortaVio.DSS.Common.Notification.Enums;
using Xunit;

namespace NortaVio.DSS.Common.Tests
{
    public class EventTypeEnumTests
    {
        [Fact]
        public void UiEventDescriptionIsReadFromTheMemberAttribute()
        {
            var info = EventTypeEnum.UserCreated.GetUiEventDescription();

            Assert.Equal(EventCategories.UserRegistration, info.Category);
            Assert.Equal("Регистрация нового пользователя", info.Description);
            Assert.Null(EventTypeEnum.Unknown.GetUiEventDescription());
        }
    }
}
