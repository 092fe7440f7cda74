namespace Intel.OBRORIO.DTO
{
    /// <summary>A user's profile.</summary>
    public class ProfileDto
    {
        public string FullName { get; set; }
        public string MobileNumber { get; set; }
        public string Email { get; set; }
    }

    /// <summary>A sign-in request.</summary>
    public class LoginDto
    {
        public string Msisdn { get; set; }
        public CountryDto Country { get; set; }
        public string Password { get; set; }
    }

    /// <summary>A change of password.</summary>
    public class ChangePasswordDto
    {
        public string Msisdn { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }

    /// <summary>A country the user signs in from; the list shows its name.</summary>
    public class CountryDto
    {
        public string Value { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>An item of the store, and the record of its download.</summary>
    public class ItemDto
    {
        public long Id { get; set; }
        public string Msisdn { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public string Thumbnail { get; set; }
        public string Image { get; set; }
        public string Desc { get; set; }
        public string Owner { get; set; }
        public string Size { get; set; }
        public string BtnName { get; set; }
        public string Name { get; set; }
        public bool Download { get; set; }
        public string Currency { get; set; }
        public double Price { get; set; }
        public string Mime { get; set; }
        public string Genre { get; set; }
        public bool File { get; set; }
        public long Type { get; set; }
    }

    /// <summary>The envelope of the server's answers.</summary>
    public class ResultDto<T>
    {
        public T Object { get; set; }
    }

    /// <summary>The outcome of a sign-in.</summary>
    public class LoginResultDto
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
        public string SessionToken { get; set; }
        public long StoreId { get; set; }
        public ProfileDto Profile { get; set; }
    }

    /// <summary>The latest client version; EndOfLife when the server no longer serves the asking one.</summary>
    public class VersionDto
    {
        public string Version { get; set; }
        public string Url { get; set; }
        public bool EndOfLife { get; set; }
    }
}
