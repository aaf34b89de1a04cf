008this is not a header
