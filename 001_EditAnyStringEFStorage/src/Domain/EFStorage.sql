CREATE TABLE IF NOT EXISTS [EAS_EditableStringSet] (
    [Key] integer PRIMARY KEY,
    [Context] text,
    [Value] text,
    [Index] integer
);
